/*
 * How CardLayout fills its grid: along rows first, or down columns first.
 */
public enum DrawType
{
    LeftToRight_TopToBot,
    TopToBot_LeftToRight
}
