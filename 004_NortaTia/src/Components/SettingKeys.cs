/*
 * Keys naming the save-folder path and data-editing settings.
 */
namespace NortaTia.Components
{
    public enum SettingKeys
    {
        SaveFilePath,
        IsEditOfDataEnabled
    }
}
