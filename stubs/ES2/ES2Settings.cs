// Replaces Easy Save 2's ES2Settings (only the save location is kept; every location is a file here).
public class ES2Settings
{
    public enum SaveLocation
    {
        File
    }

    public SaveLocation saveLocation = SaveLocation.File;

    public ES2Settings()
    {
    }

    public ES2Settings(SaveLocation location)
    {
        saveLocation = location;
    }
}
