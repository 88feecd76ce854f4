/*
 * A grid column whose cells are shown and edited through user-supplied DataTemplates. The
 * auto-filter row gets its own pair of templates. The edit path picks a template by row handle,
 * inflates it, binds it to the cell context and parents it under the column's parent. The column
 * also builds a TextEdit through the shared editor pipeline, reading and writing its Text as the
 * value and routing TextChanged to different base handlers for data rows and the auto-filter row.
 */
namespace DevExpress.Maui.DataGrid {
    using System;
    using DevExpress.Data.Utils;
    using DevExpress.Maui.Core;
    using DevExpress.Maui.Core.Internal;
    using DevExpress.Maui.DataGrid.Internal;
    using DevExpress.Maui.Editors;
    using Microsoft.Maui.Controls;

    public class TemplateColumn : TextColumnBase {
        /// <summary>
        /// Row handle of the auto-filter row; GetEditTemplate compares against it to choose the
        /// filter template instead of the data-row template.
        /// </summary>
        const int AutoFilterRowHandle = DataGridView.AutoFilterRowHandle;

        /// <summary>
        /// Every template property's change callback calls RaiseAfterPropertyChanged with the
        /// property's name, so listeners can react when a template is swapped at runtime.
        /// </summary>
        public static readonly BindableProperty DisplayTemplateProperty = BindingUtils.Instance.CreateBindableProperty<TemplateColumn, DataTemplate>(o => o.DisplayTemplate, null, BindingMode.OneWay,
            (BindableObject column, object _, object _) => ((TemplateColumn)column).RaiseAfterPropertyChanged(nameof(DisplayTemplate))
        );
        public static readonly BindableProperty EditTemplateProperty = BindingUtils.Instance.CreateBindableProperty<TemplateColumn, DataTemplate>(o => o.EditTemplate, null, BindingMode.OneWay, 
            (BindableObject column, object _, object _) => ((TemplateColumn)column).RaiseAfterPropertyChanged(nameof(EditTemplate))
        );
        public static readonly BindableProperty FilterDisplayTemplateProperty = BindingUtils.Instance.CreateBindableProperty<TemplateColumn, DataTemplate>(o => o.FilterDisplayTemplate, null, BindingMode.OneWay,
            (BindableObject column, object _, object _) => ((TemplateColumn)column).RaiseAfterPropertyChanged(nameof(FilterDisplayTemplate))
        );
        public static readonly BindableProperty FilterEditTemplateProperty = BindingUtils.Instance.CreateBindableProperty<TemplateColumn, DataTemplate>(o => o.FilterEditTemplate, null, BindingMode.OneWay,
            (BindableObject column, object _, object _) => ((TemplateColumn)column).RaiseAfterPropertyChanged(nameof(FilterEditTemplate))
        );

        public DataTemplate DisplayTemplate {
            get => (DataTemplate)GetValue(DisplayTemplateProperty);
            set => SetValue(DisplayTemplateProperty, value);
        }
        public DataTemplate EditTemplate {
            get => (DataTemplate)GetValue(EditTemplateProperty);
            set => SetValue(EditTemplateProperty, value);
        }
        public DataTemplate FilterDisplayTemplate {
            get => (DataTemplate)GetValue(FilterDisplayTemplateProperty);
            set => SetValue(FilterDisplayTemplateProperty, value);
        }
        public DataTemplate FilterEditTemplate {
            get => (DataTemplate)GetValue(FilterEditTemplateProperty);
            set => SetValue(FilterEditTemplateProperty, value);
        }

        /// <summary>
        /// With no explicit condition, auto-filter text on this column matches by substring.
        /// </summary>
        protected override DataFilterCondition DefaultAutoFilterCondition { get { return DataFilterCondition.Contains; } }

        internal override void Accept(IGridColumnVisitor visitor) {
            visitor.Visit(this);
        }
        /// <summary>
        /// Returns FilterEditTemplate only for the auto-filter row handle; any other row index,
        /// including invalid ones, gets EditTemplate.
        /// </summary>
        internal DataTemplate GetEditTemplate(int rowIndex) { 
            if(rowIndex == AutoFilterRowHandle)
                return FilterEditTemplate;
            return EditTemplate;
        }
        /// <summary>
        /// SelectTemplate resolves a DataTemplateSelector to a concrete template for this context
        /// before CreateContent inflates it. The view's BindingContext is set to the cell context
        /// and its Parent to the column's parent, so bindings and resource lookups inside the
        /// template can resolve.
        /// </summary>
        internal virtual VisualElement CreateTemplatedEditor(int rowIndex, object context) {
            VisualElement editableView = (VisualElement)GetEditTemplate(rowIndex).SelectTemplate(context, Parent).CreateContent();
            editableView.BindingContext = context;
            editableView.Parent = this.Parent;
            return editableView;
        }
        /// <summary>
        /// Supplies the plain TextEdit used on the shared editor path, whatever the isAutoRow flag
        /// is.
        /// </summary>
        protected override VisualElement CreateEditorCore(bool isAutoRow) {
            return new TextEdit();
        }
        protected override void SetupEditor(VisualElement editableView, bool isAutoRow) {
            base.SetupEditor(editableView, isAutoRow);
        }
        /// <summary>
        /// On data rows, TextChanged goes to OnValueChanged; on the auto-filter row it goes to
        /// OnEditorValueChanged. Each handler is wrapped in a WeakEventHandler whose unsubscribe
        /// callback removes it from the editor's TextChanged.
        /// </summary>
        protected override void SubscribeEditor(VisualElement editableView, bool isAutoRow) {
            var actualEditableView = (TextEditBase)editableView;
            if(!isAutoRow) {
                actualEditableView.TextChanged += new WeakEventHandler<TemplateColumn, EventArgs, EventHandler>(this,
                    (x, s, e) => x.OnValueChanged(s, e), (wh, x) => ((TextEditBase)x).TextChanged -= wh.Handler,
                    wh => wh.OnEvent).Handler;
            } else {
                actualEditableView.TextChanged += new WeakEventHandler<TemplateColumn, EventArgs, EventHandler>(this,
                    (x, s, e) => x.OnEditorValueChanged((VisualElement)s), (wh, x) => ((TextEditBase)x).TextChanged -= wh.Handler,
                    wh => wh.OnEvent).Handler;
            }
        }
        internal override object GetEditValue(VisualElement editableView) {
            return ((TextEditBase)editableView).Text;
        }
        /// <summary>
        /// A null value clears the text; any other value is shown through ToString, so 42 becomes
        /// "42".
        /// </summary>
        internal override void UpdateEditableViewContent(VisualElement editableView, object value) {
            ((TextEditBase)editableView).Text = value?.ToString();
        }
        /// <summary>
        /// The 'as' cast lets templated editors that are not TextEditBase get focus and skip the
        /// caret step. For text "abc", the caret moves to position 3, after the last character.
        /// </summary>
        internal override void OnOpenEditableView(VisualElement editableView) {
            InputHelper.FocusFirstFocusable(editableView, true);
            var textedit = editableView as TextEditBase;
            if(textedit != null && !string.IsNullOrEmpty(textedit.Text))
                textedit.CursorPosition = textedit.Text.Length;
        }
    }
}
