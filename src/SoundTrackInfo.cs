/// <summary>
/// Track entry; _player orders by id and matches by Filename or LocalStoragePath.
/// </summary>
public class SoundTrackInfo
{
    public int id; //track number if file name is 1,2,3,4.. this variable equal to int(filename). Needed for sorting on set Trackinfo for player
    public string Filename; //default name for file in name file, need to get file in storege
    public string LocalStoragePath;//default full local path tu file
    public bool isTrackLoaded;

    public SoundTrackInfo()
    {
        isTrackLoaded = false;
        id = 0;
        Filename = string.Empty;
        LocalStoragePath = string.Empty;
    }
}
