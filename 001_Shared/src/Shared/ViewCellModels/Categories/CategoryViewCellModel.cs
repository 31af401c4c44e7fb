/*
 * Wraps one Category as a list row. Description and the selectable and deletable flags are read
 * from the category on each access and raise no change events. Selected is the row's own state and
 * announces its changes. Nothing here sets the three tap commands, so they stay null until
 * assigned from outside.
 */
using System.ComponentModel;
using Shared.Commands;
using Shared.Ordering.Auxiliary;

namespace Shared.ViewCellModels.Categories
{
    /// <summary>
    /// One row of a category list; its commands are the list's, given the row as parameter.
    /// </summary>
    public class CategoryViewCellModel : INotifyPropertyChanged
    {
        private bool selected;

        public event PropertyChangedEventHandler PropertyChanged;

        public CategoryViewCellModel(Category category)
        {
            Category = category;
        }

        public Category Category { get; }
        public string Description => Category.Description;
        public bool IsSelectable => Category.IsSelectable;
        public bool IsDeletable => Category.IsDeletable;

        public bool Selected
        {
            get
            {
                return selected;
            }
            set
            {
                selected = value;
                // This raises the event on every set, even when the value does not change.
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Selected)));
            }
        }

        public TapCommand CategoryTappedCommand { get; set; }
        public TapCommand CheckboxTappedCommand { get; set; }
        public TapCommand SwipeRightCommand { get; set; }
    }
}
