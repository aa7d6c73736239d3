/*
 * The ranking tabs; the value is sent as "a" of 1207.
 */
public enum TopType
{
    TypeMoney = 1,
    TypeLevel = 2
}
