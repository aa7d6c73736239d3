/*
 * The Phom table's buttons; each passes its value to PlayPhomController.GamePhomAction.
 */
public enum PhomActions
{
    PHOM_DANH,
    PHOM_AN_BAI,
    PHOM_XEB_BAI,
    PHOM_RUT_BAI,
    PHOM_HA_BAI,
    PHOM_NU,
    PHOM_GUI_BAI
}
