/*
 * Platform-specific contract for showing an interstitial advertisement asynchronously.
 */
using System.Threading.Tasks;
using QuasaNex.Mobile.Services;

namespace QuasaNex.Mobile.DependencyService
{
    public interface IAdInterstitialDependencyService
    {
        Task ShowAd();
    }
}
