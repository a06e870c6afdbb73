/*
 * Contract for showing a short text message.
 */
namespace mobiapv2
{
    public interface Toast_Renrelor
    {
        void Show(string message);
    }
}
