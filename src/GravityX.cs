/*
 * Where CardLayout lines its cards up across.
 */
public enum GravityX
{
    Left,
    Center,
    Right
}
