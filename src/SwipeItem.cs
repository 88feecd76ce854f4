/*
 * Defines a swipe action for grid rows, with caption, look, image, template and command as
 * bindable properties, plus its collection and a per-item data object. Changes to the appearance
 * properties go to the parent DataGridView so it refreshes native swipe buttons; Caption, Image,
 * Command and Template have no such callback. To run the action, the grid calls ExecuteDelegate
 * with a visible row index. That resolves the row handle and item through the parent, runs the
 * command if it can execute, then raises Tap. SwipeItemCollection finds items by caption, and
 * SwipeItemData pairs a swipe item with a row object and a default-action flag.
 */
using DevExpress.Maui.Core.Internal;
using System;
using System.Windows.Input;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui;

namespace DevExpress.Maui.DataGrid {
    public class SwipeItem : VisualElement, IAppearanceOwner {
        public static readonly BindableProperty CaptionProperty = BindingUtils.Instance.CreateBindableProperty<SwipeItem, string>(o => o.Caption, string.Empty, BindingMode.OneWay, null, null, null, null, null);
        public static readonly BindableProperty BackgroundColorProperty = BindingUtils.Instance.CreateBindableProperty<SwipeItem, Color>(o => o.BackgroundColor, DXColor.Default, BindingMode.OneWay, null, OnAppearanceChanged, null, null, null);
        public static readonly BindableProperty FontColorProperty = BindingUtils.Instance.CreateBindableProperty<SwipeItem, Color>(o => o.FontColor, DXColor.Default, BindingMode.OneWay, null, OnAppearanceChanged, null, null, null);
        public static readonly BindableProperty WidthProperty = BindingUtils.Instance.CreateBindableProperty<SwipeItem, double>(o => o.Width, 0d, BindingMode.OneWay, null, OnAppearanceChanged, null, null, null);
        public static readonly BindableProperty FontFamilyProperty = BindingUtils.Instance.CreateBindableProperty<SwipeItem, string>(o => o.FontFamily, default(string), BindingMode.OneWay, null, OnAppearanceChanged, null, null, null);
        public static readonly BindableProperty FontSizeProperty = BindingUtils.Instance.CreateBindableProperty<SwipeItem, double>(o => o.FontSize, 0d, BindingMode.OneWay, null, OnAppearanceChanged, null, null, null);
        public static readonly BindableProperty FontAttributesProperty = BindingUtils.Instance.CreateBindableProperty<SwipeItem, FontAttributes>(o => o.FontAttributes, default(FontAttributes), BindingMode.OneWay, null, OnAppearanceChanged, null, null, null);
        public static readonly BindableProperty ImageProperty = BindingUtils.Instance.CreateBindableProperty<SwipeItem, ImageSource>(o => o.Image, default(ImageSource), BindingMode.OneWay, null, null, null, null, null);
        public static readonly BindableProperty CommandProperty = BindingUtils.Instance.CreateBindableProperty<SwipeItem, ICommand>(o => o.Command, default(ICommand), BindingMode.OneWay, null, null, null, null, null);
        public static readonly BindableProperty TemplateProperty = BindingUtils.Instance.CreateBindableProperty<SwipeItem, DataTemplate>(o => o.Template, default(DataTemplate), BindingMode.OneWay, null, null, null, null, null);
        public static readonly BindableProperty TextDecorationsProperty = BindingUtils.Instance.CreateBindableProperty<SwipeItem, TextDecorations>(o => o.TextDecorations, TextDecorations.None, BindingMode.OneWay, null, OnAppearanceChanged, null, null, null);

        /// <summary>
        /// Shared by every appearance property. It does nothing beyond the call when the item has
        /// no parent grid.
        /// </summary>
        static void OnAppearanceChanged(BindableObject obj, object oldValue, object newValue) {
            if(obj is SwipeItem swipeItem) {
                swipeItem.OnSwipeItemAppearanceChanged();
            }
        }

        public SwipeItem() {
            // Created once per item and tied to it, so the property has no setter.
            ActualAppearance = new SwipeItemActualAppearance(this);
        }

        public TextDecorations TextDecorations {
            get => (TextDecorations)GetValue(TextDecorationsProperty);
            set => SetValue(TextDecorationsProperty, value);
        }
        public SwipeItemActualAppearance ActualAppearance { get; }      

        public string Caption {
            get => (string)GetValue(CaptionProperty);
            set => SetValue(CaptionProperty, value);
        }
        public Color BackgroundColor {
            get => (Color)GetValue(BackgroundColorProperty);
            set => SetValue(BackgroundColorProperty, value);
        }
        public Color FontColor {
            get => (Color)GetValue(FontColorProperty);
            set => SetValue(FontColorProperty, value);
        }
        public double Width {
            get => (double)GetValue(WidthProperty);
            set => SetValue(WidthProperty, value);
        }
        public string FontFamily {
            get => (string)GetValue(FontFamilyProperty);
            set => SetValue(FontFamilyProperty, value);
        }
        public double FontSize {
            get => (double)GetValue(FontSizeProperty);
            set => SetValue(FontSizeProperty, value);
        }
        public FontAttributes FontAttributes {
            get => (FontAttributes)GetValue(FontAttributesProperty);
            set => SetValue(FontAttributesProperty, value);
        }
        public ImageSource Image {
            get => (ImageSource)GetValue(ImageProperty);
            set => SetValue(ImageProperty, value);
        }

        /// <summary>
        /// Hides the base Parent with a direct cast, so the item expects a DataGridView as its
        /// parent.
        /// </summary>
        internal DataGridView Parent {
            get => (DataGridView)base.Parent;
            set => base.Parent = value;
        }
        internal SwipeButtonLocation Location { get; set; }

        public event EventHandler<SwipeItemTapEventArgs> Tap;

        public ICommand Command {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }
        public DataTemplate Template {
            get => (DataTemplate)GetValue(TemplateProperty);
            set => SetValue(TemplateProperty, value);
        }
        /// <summary>
        /// The command is given the row item, as in ExecuteDelegate; an item with no command can
        /// always run, since its Tap is raised anyway.
        /// </summary>
        internal Func<int, bool> CanExecuteDelegate {
            // Each read builds a new delegate, and Command is read when the delegate runs, not
            // when it is built.
            get => new Func<int, bool>(visibleRowIndex => {
                return Command == null || Command.CanExecute(GetTapArgs(visibleRowIndex).Item);
            });
        }
        internal Action<int> ExecuteDelegate {
            // The tap arguments are built once and shared by the command and Tap. Tap is raised
            // even when there is no command or it refuses to execute, and always after the
            // command.
            get => new Action<int>(visibleRowIndex => {
                var args = GetTapArgs(visibleRowIndex);
                if(Command != null && Command.CanExecute(args.Item)) {
                    Command.Execute(args.Item);
                }
                Tap?.Invoke(this, args);
            });
        }
        /// <summary>
        /// With no parent the result is (int.MinValue, null). The item is fetched only for a
        /// non-negative handle, so a handle of -1 yields (-1, null).
        /// </summary>
        SwipeItemTapEventArgs GetTapArgs(int visibleRowIndex) {
            var rowHandle = int.MinValue;
            object item = null;
            if(Parent != null) {
                rowHandle = Parent.GetRowHandleByVisibleIndex(visibleRowIndex);
                if(rowHandle != int.MinValue && rowHandle >= 0) {
                    item = Parent.GetRowItem(rowHandle);
                }
            }
            return new SwipeItemTapEventArgs(rowHandle, item);
        }
        /// <summary>
        /// Like OnAppearanceChanged, this does nothing without a parent grid.
        /// </summary>
        void OnSwipeItemAppearanceChanged() => Parent?.UpdateNativeSwipeItemsAppearance();

        /// <summary>
        /// Theme changes need no reaction from this item.
        /// </summary>
        void IAppearanceOwner.OnAppearanceChanged(bool isThemeChanged) { }
        /// <summary>
        /// Reports the loaded state of the underlying VisualElement.
        /// </summary>
        bool IAppearanceOwner.IsLoaded => base.IsLoaded;

    }
    public class SwipeItemCollection : DXObservableCollection<SwipeItem> {
        /// <summary>
        /// String == is an ordinal, case-sensitive match; with duplicate captions the first item in
        /// order is returned.
        /// </summary>
        internal SwipeItem GetSwipeItemByCaption(string caption) {
            if(string.IsNullOrEmpty(caption) || Count == 0) {
                return null;
            }
            foreach(SwipeItem s in this) {
                if(s.Caption == caption) {
                    return s;
                }
            }
            return null;
        }
    }
    /// <summary>
    /// Binding context pairing a swipe item with the row object it acts on, plus whether its
    /// default action is active, each raising change notifications.
    /// </summary>
    public class SwipeItemData : Internal.NotificationObject {
        object item;
        SwipeItem swipeItem;
        bool isDefaultActionActive;
        
        public object Item {
            get => item;
            set {
                if(item != value) {
                    item = value;
                    OnPropertyChanged(nameof(Item));
                }
            }
        }
        public SwipeItem SwipeItem {
            get => swipeItem;
            set {
                if (swipeItem != value) {
                    swipeItem = value;
                    OnPropertyChanged(nameof(SwipeItem));
                }
            }
        }
        public bool IsDefaultActionActive {
            get => isDefaultActionActive;
            set {
                if(isDefaultActionActive != value) {
                    isDefaultActionActive = value;
                    OnPropertyChanged(nameof(IsDefaultActionActive));
                }
            }
        }
        /// <summary>
        /// Assigns through the setters, Item first, so each value goes through the same change
        /// check as later updates.
        /// </summary>
        public SwipeItemData(SwipeItem swipeItem, object item) {
            Item = item;
            SwipeItem = swipeItem;
        }
    }
}
