// Stand-in for the native rate dialog plugin (RatePlugin): opens the app's store page.
public static class RatePlugin
{
    public static void show(string appId) => UnityEngine.Application.OpenURL("market://details?id=" + appId);
}
