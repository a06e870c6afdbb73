/*
 * Contract for reporting the device's Android version as an integer.
 */
namespace framewordv2.Service
{
    public interface IAndroidVersionDependencyService
    {
        int GetAndroidVersion();
    }
}
