// Stand-in for the Unity activity (android.app.Activity) that the plug-ins are given: CountryCodeHandler
// reads the device's locale through getResources().getConfiguration().locale.
namespace android.app
{
    public class Activity
    {
        readonly android.content.res.Resources resources = new android.content.res.Resources();

        public android.content.res.Resources getResources() { return resources; }
    }
}
