/*
 * Backs a selection popup that holds a list of items, a color and a single-selection flag. In
 * multi-select mode the constructor prepends a localized "select all" row with Id 0. The toggle
 * command then keeps that row and the other rows consistent in both directions. Each property
 * raises a change notification so the popup view refreshes.
 */
using System;
using System.Linq;
using QuasaNex.Mobile.Helpers;
using Xamarin.Forms;

namespace QuasaNex.Mobile.ControlModels
{
    public class PopUpControlModel : BaseControlModel
    {
        #region Fields

        /// <summary>
        /// Used only in the constructor to localize the select-all caption under the key
        /// "SelectAll".
        /// </summary>
        private readonly TranslateExtension _translateExtension;

        private string _color;
        private ListPopUpItemControModel _items;
        private bool _isOnlyOneAllowed;
        private Command<PopUpItemControlModel> _toggleSelectedItemCommand;

        #endregion

        #region Properties

        public string Color
        {
            get => _color;
            set
            {
                _color = value;
                OnPropertyChanged(nameof(Color));
            }
        }

        public ListPopUpItemControModel Items
        {
            get => _items;
            set
            {
                _items = value;
                OnPropertyChanged(nameof(Items));
            }
        }

        public bool IsOnlyOneAllowed
        {
            get => _isOnlyOneAllowed;
            set
            {
                _isOnlyOneAllowed = value;
                OnPropertyChanged(nameof(IsOnlyOneAllowed));
            }
        }

        #endregion

        #region Commands

        /// <summary>
        /// The command is created on first access and then cached.
        /// </summary>
        public Command<PopUpItemControlModel> ToggleSelectedItemCommand => _toggleSelectedItemCommand ??
            (_toggleSelectedItemCommand = new Command<PopUpItemControlModel>((item) => ExecuteToggleSelectedItem(item)));

        #endregion

        #region Constructors

        public PopUpControlModel(ListPopUpItemControModel items, string color, bool isOnlyOneAllowed)
        {
            _translateExtension = new TranslateExtension();
            if(!isOnlyOneAllowed)
            {
                // Id 0 marks the select-all row, and the inserted row keeps the default Id of 0.
                // The check skips insertion when such a row is already present, so passing the
                // same list again does not add a second one.
                if (!items.Any(x => x.Id == 0))
                {
                    // The select-all row starts checked only when every existing row is selected.
                    // An empty list counts as fully selected, because 0 equals 0.
                    if (items.Count() == items.Where(p => p.IsSelected == true).Count())
                    {
                        items.Insert(0, new PopUpItemControlModel
                            { Text = _translateExtension.ProvideValue("SelectAll").ToString(), IsSelected = true });
                    }
                    else
                    {
                        items.Insert(0, new PopUpItemControlModel
                            { Text = _translateExtension.ProvideValue("SelectAll").ToString(), IsSelected = false });
                    }
                }
            }

            Items = items;
            Color = color;
            IsOnlyOneAllowed = isOnlyOneAllowed;
        }

        #endregion

        #region PrivateMethods

        private void ExecuteToggleSelectedItem(PopUpItemControlModel item)
        {
            // The row is flipped first, so the checks below see its new state.
            item.IsSelected = !item.IsSelected;

            if (item.Id == 0) // Select all
            {
                // Toggling the select-all row pushes its new state to every other row.
                Items.Where(i => i.Id != item.Id).ToList().ForEach(i => i.IsSelected = item.IsSelected);
            }
            else
            {
                if (!IsOnlyOneAllowed)
                    Items[0].IsSelected = Items.Where(i => i.IsSelected && i.Id != 0).Count() == Items.Count() - 1;
            }
        }

        #endregion
    }
}
