// Stand-in for Xamarin.Android's Android.Runtime.ResourceIdManager: on a phone it fixes the resource
// ids of the generated Resource class; here there are no Android resources, so it does nothing.
namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        public static void UpdateIdValues() { }
    }
}
