/*
 * Carries two flags as show parameters: whether to show a loading message and whether to show
 * progress.
 */
using engine.unity;
using UnityEngine;

public class LoadingShowParametre : WindowShowParameters
{
    public  bool IsShowLoadingMsg;
    public  bool IsShowProgress;
    public LoadingShowParametre(bool _showMsg, bool _showProgress)
    {
        IsShowLoadingMsg = _showMsg;
        IsShowProgress = _showProgress;
    }
}
