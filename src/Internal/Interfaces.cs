/*
 * Internal contracts for reading, writing and validating cell values by field name and visible row
 * index, with SetValue and GetError returning strings. They also cover committing and revalidating
 * an edit form, and visiting columns with one Visit overload per column kind.
 */
namespace DevExpress.Maui.DataGrid.Internal {
	using DevExpress.Maui.Core;
	public interface ICellDataProvider {
		string SetValue(string fieldName, int visibleIndex, object value);
		object GetValue(string fieldName, int visibleIndex);
		string GetError(string fieldName, int visibleIndex);
	}
	public interface IEditFormController {
		void Commit();
		void UpdateValidation();
	}
	/// <summary>
	/// Each new column kind needs an overload here and in every implementer.
	/// </summary>
	interface IGridColumnVisitor {
		void Visit(AutoCompleteColumn column);
		void Visit(CheckBoxColumn column);
		void Visit(ComboBoxColumn column);
		void Visit(DateColumn column);
		void Visit(NumberColumn column);
		void Visit(TextColumn column);
		void Visit(TimeColumn column);
		void Visit(ImageColumn column);
		void Visit(PickerColumn column);
		void Visit(TemplateColumn column);
	}
}
