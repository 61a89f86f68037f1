/*
 * Identifies each vector icon a button can show; buttons and panels pass these values through to
 * CommandButtonWithVectorImage.
 */
namespace NortaTia.Components
{
    public enum VectorIcon
    {
        Meter,
        ETC,
        Magnifier,
        Close,
        Searching,
        File,
        Import,      
        DataFromMeter,
        Info,
        Secu_Profi,
        Profi204,
        S2nplus,
        Secutest_base,
        Profitest_master,
        Settings,
        Delete,
        GenerateXML,
        BRITELIN,
        XLS,
        EP_OBSALIX_Logo,
        Edit,
        FLUKE
    }
}
