/*
 * How TabGroupManager slides tab contents: sideways, or up and down.
 */
public enum TypeTap
{
    RightToLeft,
    TopToBot
}
