// Stand-in for the vendor's criteria library (…Data.Filtering): filter criteria trees with a canonical text form, parsing, evaluation and the split by column.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace DevExpress.Data.Filtering {
	public abstract class CriteriaOperator {
		internal const int OrLevel = 1, AndLevel = 2, NotLevel = 3, CompareLevel = 4, PrimaryLevel = 5;
		internal virtual int Level => PrimaryLevel;
		public static CriteriaOperator Parse(string text) => CriteriaParser.Parse(text);
		public static CriteriaOperator TryParse(string text) {
			try {
				return Parse(text);
			} catch(CriteriaParserException) {
				return null;
			}
		}
		public static CriteriaOperator And(IEnumerable<CriteriaOperator> operands) => GroupOperator.Combine(GroupOperatorType.And, operands);
		public bool Fit(Func<string, object> getValue) => CriteriaEvaluator.IsTrue(new CriteriaEvaluator(getValue).Eval(this));
		internal abstract string Format();
		internal string Format(int level) => Level < level ? "(" + Format() + ")" : Format();
		public override string ToString() => Format();
		public override bool Equals(object obj) => obj is CriteriaOperator c && c.GetType() == GetType() && c.ToString() == ToString();
		public override int GetHashCode() => ToString().GetHashCode();
	}
	public class OperandProperty : CriteriaOperator {
		public OperandProperty(string propertyName) {
			PropertyName = propertyName;
		}
		public string PropertyName { get; }
		internal override string Format() => "[" + PropertyName + "]";
	}
	public class OperandValue : CriteriaOperator {
		public OperandValue(object value) {
			Value = value;
		}
		public object Value { get; }
		internal override string Format() {
			switch(Value) {
				case null: return "Null";
				case string s: return "'" + s.Replace("'", "''") + "'";
				case char c: return c == '\'' ? "''''" : "'" + c + "'";
				case bool b: return b ? "True" : "False";
				case DateTime d: return "#" + d.ToString(d.TimeOfDay == TimeSpan.Zero ? "yyyy-MM-dd" : "yyyy-MM-dd HH:mm:ss.FFFFFFF", CultureInfo.InvariantCulture) + "#";
				case TimeSpan t: return "#" + t.ToString("c", CultureInfo.InvariantCulture) + "#";
				case double d: return FormatReal(d.ToString("R", CultureInfo.InvariantCulture));
				case float f: return FormatReal(f.ToString("R", CultureInfo.InvariantCulture));
				case decimal m: return m.ToString(CultureInfo.InvariantCulture) + "m";
				case Enum e: return "'" + e + "'";
				case IFormattable f: return f.ToString(null, CultureInfo.InvariantCulture);
				default: return "'" + Value.ToString().Replace("'", "''") + "'";
			}
		}
		static string FormatReal(string s) => s.IndexOfAny(new[] { '.', 'E', 'N', 'I' }) < 0 ? s + ".0" : s;
	}
	/// <summary>
	/// This stub's BinaryOperatorType has only the six comparisons. The library's
	/// BinaryOperatorType also has arithmetic and bitwise kinds such as Plus, Minus, Multiply,
	/// Divide, Modulo and BitwiseAnd, so criteria that use them cannot be built from this enum.
	/// </summary>
	public enum BinaryOperatorType { Equal, NotEqual, Greater, Less, LessOrEqual, GreaterOrEqual }
	public class BinaryOperator : CriteriaOperator {
		static readonly string[] signs = { "=", "<>", ">", "<", "<=", ">=" };
		public BinaryOperator(CriteriaOperator leftOperand, CriteriaOperator rightOperand, BinaryOperatorType type) {
			LeftOperand = leftOperand;
			RightOperand = rightOperand;
			OperatorType = type;
		}
		public CriteriaOperator LeftOperand { get; }
		public CriteriaOperator RightOperand { get; }
		public BinaryOperatorType OperatorType { get; }
		internal override int Level => CompareLevel;
		internal override string Format() => LeftOperand.Format(PrimaryLevel) + " " + signs[(int)OperatorType] + " " + RightOperand.Format(PrimaryLevel);
	}
	public enum GroupOperatorType { And, Or }
	public class GroupOperator : CriteriaOperator {
		public GroupOperator(GroupOperatorType type, IEnumerable<CriteriaOperator> operands) {
			OperatorType = type;
			Operands = operands.ToList();
		}
		public GroupOperatorType OperatorType { get; }
		public IList<CriteriaOperator> Operands { get; }
		internal override int Level => OperatorType == GroupOperatorType.And ? AndLevel : OrLevel;
		internal override string Format() => string.Join(OperatorType == GroupOperatorType.And ? " And " : " Or ", Operands.Select(o => o.Format(Level + 1)));
		public static CriteriaOperator Combine(GroupOperatorType type, IEnumerable<CriteriaOperator> operands) {
			var list = new List<CriteriaOperator>();
			foreach(var o in operands) {
				if(o is GroupOperator g && g.OperatorType == type)
					list.AddRange(g.Operands);
				else if(o is not null)
					list.Add(o);
			}
			return list.Count == 0 ? null : list.Count == 1 ? list[0] : new GroupOperator(type, list);
		}
	}
	/// <summary>
	/// This stub has only Not and IsNull. The library's UnaryOperatorType also offers BitwiseNot,
	/// Plus and Minus.
	/// </summary>
	public enum UnaryOperatorType { Not, IsNull }
	public class UnaryOperator : CriteriaOperator {
		public UnaryOperator(UnaryOperatorType type, CriteriaOperator operand) {
			OperatorType = type;
			Operand = operand;
		}
		public UnaryOperatorType OperatorType { get; }
		public CriteriaOperator Operand { get; }
		internal override int Level => OperatorType == UnaryOperatorType.Not && !IsNotNull ? NotLevel : CompareLevel;
		bool IsNotNull => OperatorType == UnaryOperatorType.Not && Operand is UnaryOperator { OperatorType: UnaryOperatorType.IsNull };
		internal override string Format() {
			if(IsNotNull)
				return ((UnaryOperator)Operand).Operand.Format(PrimaryLevel) + " Is Not Null";
			return OperatorType == UnaryOperatorType.Not ? "Not " + Operand.Format(NotLevel) : Operand.Format(PrimaryLevel) + " Is Null";
		}
	}
	/// <summary>
	/// This stub keeps just these three text tests. The library's FunctionOperatorType lists many
	/// more functions, such as Iif, IsNull, Len, Upper, Lower and Substring, and a Custom kind.
	/// </summary>
	public enum FunctionOperatorType { Contains, StartsWith, EndsWith }
	public class FunctionOperator : CriteriaOperator {
		public FunctionOperator(FunctionOperatorType type, params CriteriaOperator[] operands) {
			OperatorType = type;
			Operands = operands;
		}
		public FunctionOperatorType OperatorType { get; }
		public IList<CriteriaOperator> Operands { get; }
		internal override string Format() => OperatorType + "(" + string.Join(", ", Operands.Select(o => o.Format())) + ")";
	}
	public class InOperator : CriteriaOperator {
		public InOperator(CriteriaOperator leftOperand, IEnumerable<CriteriaOperator> operands) {
			LeftOperand = leftOperand;
			Operands = operands.ToList();
		}
		public CriteriaOperator LeftOperand { get; }
		public IList<CriteriaOperator> Operands { get; }
		internal override int Level => CompareLevel;
		internal override string Format() => LeftOperand.Format(PrimaryLevel) + " In (" + string.Join(", ", Operands.Select(o => o.Format())) + ")";
	}
	public class BetweenOperator : CriteriaOperator {
		public BetweenOperator(CriteriaOperator testExpression, CriteriaOperator beginExpression, CriteriaOperator endExpression) {
			TestExpression = testExpression;
			BeginExpression = beginExpression;
			EndExpression = endExpression;
		}
		public CriteriaOperator TestExpression { get; }
		public CriteriaOperator BeginExpression { get; }
		public CriteriaOperator EndExpression { get; }
		internal override int Level => CompareLevel;
		internal override string Format() => TestExpression.Format(PrimaryLevel) + " Between (" + BeginExpression.Format() + ", " + EndExpression.Format() + ")";
	}
	public static class CriteriaColumnAffinityResolver {
		// Each And part goes under the one column it refers to; parts with no or several columns share the empty-named key.
		public static Dictionary<OperandProperty, CriteriaOperator> SplitByColumnsWithOptionalLegacyFallback(CriteriaOperator criteria) {
			var result = new Dictionary<OperandProperty, CriteriaOperator>();
			if(criteria is null)
				return result;
			var parts = criteria is GroupOperator { OperatorType: GroupOperatorType.And } g ? g.Operands : new[] { criteria };
			foreach(var part in parts) {
				var names = new HashSet<string>();
				CollectProperties(part, names);
				var key = new OperandProperty(names.Count == 1 ? names.First() : string.Empty);
				result[key] = result.TryGetValue(key, out var existing) ? CriteriaOperator.And(new[] { existing, part }) : part;
			}
			return result;
		}
		static void CollectProperties(CriteriaOperator c, HashSet<string> names) {
			if(c is OperandProperty p)
				names.Add(p.PropertyName);
			else
				foreach(var child in CriteriaEvaluator.Children(c))
					CollectProperties(child, names);
		}
	}
}
