/*
 * Where CardLayout lines its cards up and down.
 */
public enum GravityY
{
    Top,
    Mid,
    Bot
}
