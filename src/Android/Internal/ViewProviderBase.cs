/*
 * Base for the grid's Android view providers. It turns MAUI DataTemplates into DXGridViewContainer
 * views and recycles them through a free-view cache that the grid's handler supplies for this grid
 * view. A view is taken from the cache by template when one is free and created otherwise, and it
 * goes back through RecycleViewCore or StoreAsFree. When no template is selected, a lazily built
 * default Label template is used. Deriving from Java.Lang.Object lets providers be handed to
 * Android as Java objects.
 */
using System;
using Android.Content;
using Android.Views;
using DevExpress.Android.Grid.Models.Appearance;
using DevExpress.Android.Grid.Models.Columns;
using DevExpress.Maui.Core.Internal;
using Java.Interop;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Platform;

namespace DevExpress.Maui.DataGrid.Android.Internal {
    public class ViewProviderBase : Java.Lang.Object {

        protected readonly Context context;
        protected readonly DataGridView dataGridView;
        protected readonly FreeTemplatedViewsCache templatedViewsCache;
        DataTemplate? defaultTemplate;

        public ViewProviderBase(Context context, DataGridView dataGridView) {
            this.context = context;
            this.dataGridView = dataGridView;
            this.templatedViewsCache = DevExpress.Maui.DataGrid.Internal.DataGridViewHandler.GetFreeTemplatedViewsCache(dataGridView);
        }

        /// <summary>
        /// Built once per provider on first use; the label's text binds by DefaultTemplatePath,
        /// which subclasses may override.
        /// </summary>
        protected virtual DataTemplate DefaultTemplate {
            get {
                if(defaultTemplate == null) {
                    defaultTemplate = new DataTemplate(() => {
                        var label = new Label();
                        label.SetBinding(Label.TextProperty, new Binding() { Path = DefaultTemplatePath });
                        return label;
                    });
                }
                return defaultTemplate;
            }
        }
        protected virtual string DefaultTemplatePath { get { return string.Empty; } }

        /// <summary>
        /// The container is filed under its own template so GetTemplatedView can hand it out again
        /// for that template, then detached from its parent so it can be added elsewhere.
        /// </summary>
        protected void RecycleViewCore(global::Android.Views.View view) {
            DXGridViewContainer container = (DXGridViewContainer)view;
            templatedViewsCache.PutFreeView(container.Template, container);
            container.RemoveFromParent();
        }
        protected global::Android.Views.View GetContainer(DataTemplate dataTemplate, CellData bindingContext) {
            DataTemplate selectedTemplate = dataTemplate.SelectTemplate(bindingContext, dataGridView);
            return GetTemplatedView(selectedTemplate, bindingContext);
        }
        /// <summary>
        /// A null template means the default label; a cached view is rebound only if its binding
        /// context differs, which avoids needless rebinding.
        /// </summary>
        protected DXGridViewContainer GetTemplatedView(DataTemplate? template, object? bindingContext) {
            if(template == null) {
                template = DefaultTemplate;
            }
            DXGridViewContainer? result;
            if(templatedViewsCache.TryGetFreeView(template!, out result)) {
                if(result.Element.BindingContext != bindingContext)
                    result.Element.BindingContext = bindingContext;
                return result;
            }
            VisualElement? element = (VisualElement)template.CreateContent();
            element.BindingContext = bindingContext;
            // Parenting the element to the grid places it in the grid's element tree, so resources
            // and styles resolve through the grid.
            element.Parent = dataGridView;
            return new DXGridViewContainer(context, element, template);
        }
        protected CellData GetBindingContext(int rowIndex, string fieldName, object reuseCellData) {
            return dataGridView.UpdateOrCreateCellData(rowIndex, fieldName, reuseCellData);
        }
        /// <summary>
        /// A selector's container is recycled before one for the selected template is fetched, so
        /// the same container can come back. With no selected template, the fallback value becomes
        /// the default label's binding context; the callers pass the cell value as text. The fetched
        /// container takes the recycled one's place in its parent.
        /// </summary>
        protected void UpdateContentCore(DXGridViewContainer container, DataTemplate dataTemplate, object? bindingContext, Func<object?, object?> getBindingContextIfTemplateNull, int rowIndex) {
            // Captured first because RecycleViewCore removes the container from this parent.
            var parent = container.Parent as ViewGroup;
            if(dataTemplate is DataTemplateSelector) {
                RecycleViewCore(container);
            }
            DataTemplate selectedTemplate = dataTemplate.SelectTemplate(bindingContext, this.dataGridView);
            if(selectedTemplate == null) {
                bindingContext = getBindingContextIfTemplateNull(bindingContext);
            }
            if(dataTemplate is DataTemplateSelector) {
                // Null here because the binding context is set below for both paths.
                container = GetTemplatedView(selectedTemplate, null);
                parent?.AddView(container);
            }
            container.Element.BindingContext = bindingContext;
        }
        /// <summary>
        /// Only templated containers are cached; other views are left as they are.
        /// </summary>
        public void StoreAsFree(global::Android.Views.View view) {
            if(view is DXGridViewContainer) {
                RecycleViewCore(view);
            }
        }
    }
}
