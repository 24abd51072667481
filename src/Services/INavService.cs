/*
 * Navigation contract keyed by view-model type rather than page type. Callers name a BaseViewModel
 * subclass and optionally a parameter, with flags for showing an advertisement or a demo. It also
 * offers back-stack queries and edits, sign-out, opening an external Uri, and a change event for
 * CanGoBack.
 */
using System;
using System.Threading.Tasks;
using QuasaNex.Mobile.ViewModels;
using System.ComponentModel;
using Rg.Plugins.Popup.Services;

namespace QuasaNex.Mobile.Services
{
    public interface INavService
    {
        event PropertyChangedEventHandler CanGoBackChanged;
        
        bool CanGoBack { get; }
        
        bool HasPageOnStack(Type pageType);

        Task GoBack();

        Task NavigateWithNoAnimationTo<TVM>(bool askForDemo = false, bool continueDemo = false) where TVM : BaseViewModel;

        Task NavigateTo<TVM>(bool showAdvertisement = false, bool askForDemo = false, bool continueDemo = false) where TVM : BaseViewModel;

        Task NavigateTo<TVM, TParameter>(TParameter parameter, bool showAdvertisement = false, bool askForDemo = false, bool continueDemo = false) where TVM : BaseViewModel;

        Task SignOut();

        Task RemoveLastView();

        Task ClearBackStack();

        Task NavigateToUri(Uri uri);
    }
}
