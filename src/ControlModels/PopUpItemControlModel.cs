/*
 * Defines a popup row with an Id, a caption and a selected flag, each raising change
 * notifications. It also defines an observable list of rows that converts the selection to and
 * from lists of Ids, excluding the select-all row with Id 0.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace QuasaNex.Mobile.ControlModels
{
    public class ListPopUpItemControModel : ObservableCollection<PopUpItemControlModel>
    {
        public System.Collections.Generic.List<int> GetSelectedItems()
        {
            // Returns the Ids of checked rows in list order, skipping the select-all row.
            return this.Where(i => i.IsSelected && i.Id != 0)
                    .Select(i => i.Id)
                    .ToList();
        }

        public void SetSelectedItems(System.Collections.Generic.List<int> selectedItems)
        {
            // Only marks rows as selected and never clears any, so rows not listed keep their
            // current state. Ids with no matching row are ignored.
            this.Where(i => selectedItems.Contains(i.Id))
                .ToList()
                .ForEach(i => i.IsSelected = true);
        }
    }

    public class PopUpItemControlModel : BaseControlModel
    {
        #region Fields 
        private int _id;
        private string _text;
        private bool _isSelected;


        #endregion

        #region Properties

        public int Id
        {
            get => _id;
            set
            {
                _id = value;
                OnPropertyChanged(nameof(Id));
            }
        }

        public string Text
        {
            get => _text;
            set
            {
                _text = value;
                OnPropertyChanged(nameof(Text));
            }
        }

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                _isSelected = value;
                OnPropertyChanged(nameof(IsSelected));
            }
        }

        #endregion
    }
}
