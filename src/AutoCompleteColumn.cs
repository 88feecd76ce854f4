/*
 * Supplies a grid column whose cells are edited with an AutoCompleteEdit. The column keeps its
 * suggestion settings as bindable properties and copies them onto each editor that
 * CreateEditorCore makes, in SetupEditor. SubscribeEditor hooks every text change of an editor so
 * that it is raised on the column's TextChanged and then handed to the base column's change path,
 * which differs for the auto-filter row and data rows. The cell value read back from an editor is
 * its Text, and a value written into an editor becomes text.
 */
using System;
using DevExpress.Data.Utils;
using DevExpress.Maui.Core;
using DevExpress.Maui.Core.Internal;
using DevExpress.Maui.DataGrid.Internal;
using DevExpress.Maui.Editors;
using Microsoft.Maui.Controls;

namespace DevExpress.Maui.DataGrid {
    /// <summary>
    /// A text column whose editor suggests values from ItemsSourceProvider while the user types.
    /// The cell value is the editor's text.
    /// </summary>
    public class AutoCompleteColumn : TextColumnBase {
        /// <summary>
        /// Defaults: null for DisplayMember, NoResultsFoundText and ItemsSourceProvider, Auto for
        /// LoadingProgressMode, Never for SubmitIconVisibility. These values reach an editor
        /// through SetupEditor, so an editor already set up keeps the values it got then.
        /// </summary>
        public static readonly BindableProperty DisplayMemberProperty = BindingUtils.Instance.CreateBindableProperty<AutoCompleteColumn, string>(o => o.DisplayMember, null);
        public static readonly BindableProperty NoResultsFoundTextProperty = BindingUtils.Instance.CreateBindableProperty<AutoCompleteColumn, string>(o => o.NoResultsFoundText, null);
        public static readonly BindableProperty LoadingProgressModeProperty = BindingUtils.Instance.CreateBindableProperty<AutoCompleteColumn, LoadingProgressMode>(o => o.LoadingProgressMode, LoadingProgressMode.Auto);
        public static readonly BindableProperty ItemsSourceProviderProperty = BindingUtils.Instance.CreateBindableProperty<AutoCompleteColumn, ItemsSourceProviderBase>(o => o.ItemsSourceProvider, null);
        public static readonly BindableProperty SubmitIconVisibilityProperty = BindingUtils.Instance.CreateBindableProperty<AutoCompleteColumn, IconVisibility>(o => o.SubmitIconVisibility, IconVisibility.Never);

        public string DisplayMember {
            get { return (string)GetValue(DisplayMemberProperty); }
            set { SetValue(DisplayMemberProperty, value); }
        }
        public string NoResultsFoundText {
            get { return (string)GetValue(NoResultsFoundTextProperty); }
            set { SetValue(NoResultsFoundTextProperty, value); }
        }
        public LoadingProgressMode LoadingProgressMode {
            get { return (LoadingProgressMode)GetValue(LoadingProgressModeProperty); }
            set { SetValue(LoadingProgressModeProperty, value); }
        }
        public ItemsSourceProviderBase ItemsSourceProvider {
            get { return (ItemsSourceProviderBase)GetValue(ItemsSourceProviderProperty); }
            set { SetValue(ItemsSourceProviderProperty, value); }
        }
        public IconVisibility SubmitIconVisibility {
            get { return (IconVisibility)GetValue(SubmitIconVisibilityProperty); }
            set { SetValue(SubmitIconVisibilityProperty, value); }
        }
        /// <summary>
        /// Raised for every text change of an editor of this column, in the grid and in the edit
        /// form, with the editor and the reason of the change.
        /// </summary>
        public event EventHandler<AutoCompleteColumnTextChangedEventArgs> TextChanged;

        /// <summary>
        /// The editor itself goes into the event arguments, so a handler can read its current Text
        /// and tell the grid editor from an edit form editor. With no subscribers nothing is
        /// created or raised.
        /// </summary>
        internal void RaiseTextChanged(AutoCompleteEdit editor, AutoCompleteEditTextChangeReason reason) {
            TextChanged?.Invoke(this, new AutoCompleteColumnTextChangedEventArgs(editor, reason));
        }
        protected override VisualElement CreateEditorCore(bool isAutoRow) {
            return new AutoCompleteEdit();
        }
        /// <summary>
        /// The base setup runs first, so the column's own suggestion settings are applied on top of
        /// whatever it sets.
        /// </summary>
        protected override void SetupEditor(VisualElement editableView, bool isAutoRow) {
            base.SetupEditor(editableView, isAutoRow);
            // The cast holds because this column's editors come from CreateEditorCore, which
            // always returns an AutoCompleteEdit.
            var editor = (AutoCompleteEdit)editableView;
            editor.DisplayMember = DisplayMember;
            editor.NoResultsFoundText = NoResultsFoundText;
            editor.LoadingProgressMode = LoadingProgressMode;
            editor.ItemsSourceProvider = ItemsSourceProvider;
            editor.SubmitIconVisibility = SubmitIconVisibility;
        }
        /// <summary>
        /// Data rows report to OnValueChanged and the auto row filters through
        /// OnEditorValueChanged; both pass every change on to TextChanged.
        /// </summary>
        protected override void SubscribeEditor(VisualElement editableView, bool isAutoRow) {
            var editor = (AutoCompleteEdit)editableView;
            // The handler reaches the column through its x argument instead of capturing this. The
            // second lambda removes the handler from an editor, and the third builds the delegate
            // that is added to the editor's TextChanged.
            editor.TextChanged += new WeakEventHandler<AutoCompleteColumn, AutoCompleteEditTextChangedEventArgs, EventHandler<AutoCompleteEditTextChangedEventArgs>>(this,
                (x, s, e) => {
                    // The column's TextChanged is raised before the grid hears of the change, so
                    // handlers see the text before it is stored or applied as a filter. isAutoRow
                    // is the value passed when this editor was subscribed.
                    x.RaiseTextChanged((AutoCompleteEdit)s, e.Reason);
                    if(isAutoRow)
                        x.OnEditorValueChanged((VisualElement)s);
                    else
                        x.OnValueChanged(s, e);
                },
                (wh, x) => ((AutoCompleteEdit)x).TextChanged -= wh.Handler,
                wh => new EventHandler<AutoCompleteEditTextChangedEventArgs>(wh.OnEvent)).Handler;
        }
        /// <summary>
        /// The stored value is always the typed or chosen text, not a suggestion item;
        /// DisplayMember does not change what is written to the cell.
        /// </summary>
        internal override object GetEditValue(VisualElement editableView) {
            return ((AutoCompleteEdit)editableView).Text;
        }
        /// <summary>
        /// A null value clears the text; any other value is shown through ToString, so a number 42
        /// appears as the text "42" and comes back as a string.
        /// </summary>
        internal override void UpdateEditableViewContent(VisualElement editableView, object value) {
            ((AutoCompleteEdit)editableView).Text = value?.ToString();
        }
        internal override void OnOpenEditableView(VisualElement editableView) {
            // When the editor opens, focus goes to the first focusable element inside it, so
            // typing can start at once.
            InputHelper.FocusFirstFocusable(editableView, true);
        }
        /// <summary>
        /// Double dispatch: the visitor's overload for AutoCompleteColumn is chosen by this
        /// override.
        /// </summary>
        internal override void Accept(IGridColumnVisitor visitor) {
            visitor.Visit(this);
        }
    }
}
