/*
 * Wraps an external SDK as a feature that counts as active while its storage object is assigned;
 * Init runs the delegate given to InitDelegate.
 */
using UnityEngine;

public class ExternalSDKFeature : IFeature
{
    public GameObject SdKStorage;
    private InitFunc _anonymFunc;

    public void InitDelegate(InitFunc func)
    {
        _anonymFunc = func;
    }

    public bool IsActive
    {
        get
        {
            if (SdKStorage != null)
            {
                return true;
            }

            return false;
        }
    }

    public void Init()
    {
        _anonymFunc.Invoke();
    }
}
