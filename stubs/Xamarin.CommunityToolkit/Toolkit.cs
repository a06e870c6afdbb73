// Stand-in for Xamarin.CommunityToolkit: XCT.Init and the toast that pages and views show; a toast
// is printed, as the host's screen is text.
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Xamarin.CommunityToolkit.Helpers
{
    public static class XCT
    {
        public static bool IsInitialized { get; private set; }
        public static void Init() { IsInitialized = true; }
    }
}

namespace Xamarin.CommunityToolkit.Extensions
{
    public static class VisualElementExtension
    {
        public static Task DisplayToastAsync(this VisualElement element, string message, int durationMilliseconds = 3000)
        {
            Console.WriteLine("[toast] " + message);
            return Task.CompletedTask;
        }
    }
}

namespace Xamarin.CommunityToolkit.UI.Views { internal static class NamespacePlaceholder { } }
namespace Xamarin.CommunityToolkit.Effects { internal static class NamespacePlaceholder { } }
namespace Xamarin.CommunityToolkit.Behaviors { internal static class NamespacePlaceholder { } }
namespace Xamarin.CommunityToolkit.Converters { internal static class NamespacePlaceholder { } }
