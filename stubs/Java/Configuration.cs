// Stand-in for the device configuration (android.content.res.Configuration): its public field locale,
// the device's locale at the time the configuration is read.
namespace android.content.res
{
    public class Configuration
    {
        public java.util.Locale locale = java.util.Locale.getDefault();
    }
}
