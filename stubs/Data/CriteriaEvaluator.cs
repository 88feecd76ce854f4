// Stand-in for the vendor's criteria evaluator (…Data.Filtering): evaluates a criteria tree against values read by field name.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace DevExpress.Data.Filtering {
	class CriteriaEvaluator {
		readonly Func<string, object> getValue;
		public CriteriaEvaluator(Func<string, object> getValue) {
			this.getValue = getValue;
		}
		public object Eval(CriteriaOperator c) {
			switch(c) {
				case OperandProperty p:
					return getValue(p.PropertyName);
				case OperandValue v:
					return v.Value;
				case BinaryOperator b:
					return Compare(Eval(b.LeftOperand), Eval(b.RightOperand), b.OperatorType);
				case GroupOperator g:
					return g.OperatorType == GroupOperatorType.And ? g.Operands.All(o => IsTrue(Eval(o))) : g.Operands.Any(o => IsTrue(Eval(o)));
				case UnaryOperator u:
					return u.OperatorType == UnaryOperatorType.Not ? !IsTrue(Eval(u.Operand)) : IsNull(Eval(u.Operand));
				case FunctionOperator f:
					// Every function type other than Contains and StartsWith is evaluated here as
					// EndsWith, and only the first two operands are read, unlike the vendor's
					// criteria evaluation, which evaluates each function by its own type and
					// argument list.
					return Match(f.OperatorType, Eval(f.Operands[0]), Eval(f.Operands[1]));
				case InOperator i:
					var left = Eval(i.LeftOperand);
					return i.Operands.Any(o => Compare(left, Eval(o), BinaryOperatorType.Equal));
				case BetweenOperator bt:
					var test = Eval(bt.TestExpression);
					return Compare(test, Eval(bt.BeginExpression), BinaryOperatorType.GreaterOrEqual) && Compare(test, Eval(bt.EndExpression), BinaryOperatorType.LessOrEqual);
				default:
					// Operators not matched above evaluate to null in this stub instead of being
					// evaluated.
					return null;
			}
		}
		internal static IEnumerable<CriteriaOperator> Children(CriteriaOperator c) => c switch {
			BinaryOperator b => new[] { b.LeftOperand, b.RightOperand },
			GroupOperator g => g.Operands,
			UnaryOperator u => new[] { u.Operand },
			FunctionOperator f => f.Operands,
			InOperator i => i.Operands.Prepend(i.LeftOperand),
			BetweenOperator b => new[] { b.TestExpression, b.BeginExpression, b.EndExpression },
			_ => Enumerable.Empty<CriteriaOperator>()
		};
		internal static bool IsTrue(object value) => value is bool b && b;
		static bool IsNull(object value) => value == null || value is DBNull;
		static bool IsNumber(object value) => Type.GetTypeCode(value.GetType()) is >= TypeCode.SByte and <= TypeCode.Decimal;
		static bool Compare(object a, object b, BinaryOperatorType type) {
			if(IsNull(a) || IsNull(b)) {
				bool both = IsNull(a) && IsNull(b);
				return type == BinaryOperatorType.Equal ? both : type == BinaryOperatorType.NotEqual && !both;
			}
			int r = CompareValues(a, b);
			return type switch {
				BinaryOperatorType.Equal => r == 0,
				BinaryOperatorType.NotEqual => r != 0,
				BinaryOperatorType.Less => r < 0,
				BinaryOperatorType.LessOrEqual => r <= 0,
				BinaryOperatorType.Greater => r > 0,
				_ => r >= 0
			};
		}
		// Numbers compare by value across types, text is converted to the other side's type, a time of day compares with a TimeSpan.
		static int CompareValues(object a, object b) {
			if(a is string && b is not string)
				return -CompareValues(b, a);
			if(b is string s && a is not string) {
				var converted = FromString(s, a);
				if(converted == null)
					return string.Compare(Convert.ToString(a, CultureInfo.CurrentCulture), s, StringComparison.CurrentCulture);
				b = converted;
			}
			if(IsNumber(a) && IsNumber(b)) {
				if(a is double or float || b is double or float)
					return Convert.ToDouble(a, CultureInfo.InvariantCulture).CompareTo(Convert.ToDouble(b, CultureInfo.InvariantCulture));
				return Convert.ToDecimal(a, CultureInfo.InvariantCulture).CompareTo(Convert.ToDecimal(b, CultureInfo.InvariantCulture));
			}
			if(a is string sa && b is string sb)
				return string.Compare(sa, sb, StringComparison.CurrentCulture);
			if(a is DateTime da && b is TimeSpan tb)
				return da.TimeOfDay.CompareTo(tb);
			if(a is TimeSpan ta && b is DateTime db)
				return ta.CompareTo(db.TimeOfDay);
			if(a.GetType() == b.GetType() && a is IComparable ca)
				return ca.CompareTo(b);
			return a.Equals(b) ? 0 : string.Compare(a.ToString(), b.ToString(), StringComparison.CurrentCulture);
		}
		static object FromString(string s, object target) {
			var culture = CultureInfo.InvariantCulture;
			switch(target) {
				case Enum:
					return Enum.TryParse(target.GetType(), s, true, out var e) ? e : null;
				case bool:
					return bool.TryParse(s, out var b) ? b : null;
				case DateTime:
					return DateTime.TryParse(s, culture, DateTimeStyles.None, out var d) || DateTime.TryParse(s, out d) ? d : null;
				case TimeSpan:
					return TimeSpan.TryParse(s, culture, out var t) ? t : null;
				case double or float:
					return double.TryParse(s, NumberStyles.Float, culture, out var f) ? f : null;
				default:
					return IsNumber(target) && decimal.TryParse(s, NumberStyles.Float, culture, out var m) ? m : null;
			}
		}
		static bool Match(FunctionOperatorType type, object value, object pattern) {
			if(IsNull(value) || IsNull(pattern))
				return false;
			var compare = CultureInfo.CurrentCulture.CompareInfo;
			string text = Convert.ToString(value, CultureInfo.CurrentCulture), part = Convert.ToString(pattern, CultureInfo.CurrentCulture);
			return type switch {
				FunctionOperatorType.Contains => compare.IndexOf(text, part, CompareOptions.IgnoreCase) >= 0,
				FunctionOperatorType.StartsWith => compare.IsPrefix(text, part, CompareOptions.IgnoreCase),
				_ => compare.IsSuffix(text, part, CompareOptions.IgnoreCase)
			};
		}
	}
}
