/*
 * Returns false only when Unity reports no reachable network; it does not test any server.
 */
using UnityEngine;

public static class InternetStatus
{

    public static bool isInternetConnectionPossibleExists()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            return false;
        }

        return true;
    }
    

}
