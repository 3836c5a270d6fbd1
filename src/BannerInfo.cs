/// <summary>
/// Holds one ad network's DLC info with a request counter and success flag; RequestLimit is weight
/// divided by ten, so 47 gives 4, or 5 without a network.
/// </summary>
public class BannerInfo
{
    public DLC.NetworkInfo networkInfo;
    public int CurrentLimit;
    public bool isRequestSucsess;

    public BannerInfo(string networkKey)
    {
        networkInfo = DLC.Content.GetNetwork(networkKey);
    }

    public int RequestLimit
    {
        get
        {
            if (networkInfo != null)
            {
                return networkInfo.weight / 10;
            }
            else
            {
                return 5;
            }
        }
    }
}
