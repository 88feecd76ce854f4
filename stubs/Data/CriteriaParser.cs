// Stand-in for the vendor's criteria language parser (…Data.Filtering): turns filter text into a criteria tree.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace DevExpress.Data.Filtering {
	public class CriteriaParserException : Exception {
		public CriteriaParserException(string message) : base(message) { }
	}
	// Grammar: or := and (Or and)*; and := not (And not)*; not := Not not | comparison;
	// comparison := operand [op operand | In (list) | Between (a, b) | Is [Not] Null]; operand := (or) | [Field] | Name | Function(args) | literal.
	class CriteriaParser {
		enum Kind { Property, Name, Value, Symbol, End }
		readonly List<(Kind kind, string text, object value)> tokens = new List<(Kind, string, object)>();
		int pos;
		CriteriaParser(string text) {
			Tokenize(text);
		}
		public static CriteriaOperator Parse(string text) {
			if(string.IsNullOrWhiteSpace(text))
				return null;
			var parser = new CriteriaParser(text);
			var result = parser.ParseOr();
			if(parser.Current.kind != Kind.End)
				throw Error("Unexpected '" + parser.Current.text + "'");
			return result;
		}
		static CriteriaParserException Error(string message) => new CriteriaParserException(message);
		(Kind kind, string text, object value) Current => tokens[pos];
		bool IsWord(string word) => Current.kind == Kind.Name && string.Equals(Current.text, word, StringComparison.OrdinalIgnoreCase);
		bool IsSymbol(string symbol) => Current.kind == Kind.Symbol && Current.text == symbol;
		bool Accept(bool match) {
			if(match)
				pos++;
			return match;
		}
		void Expect(string symbol) {
			if(!Accept(IsSymbol(symbol)))
				throw Error("'" + symbol + "' expected at '" + Current.text + "'");
		}
		CriteriaOperator ParseOr() {
			var operands = new List<CriteriaOperator> { ParseAnd() };
			while(Accept(IsWord("Or") || IsSymbol("||")))
				operands.Add(ParseAnd());
			return GroupOperator.Combine(GroupOperatorType.Or, operands);
		}
		CriteriaOperator ParseAnd() {
			var operands = new List<CriteriaOperator> { ParseNot() };
			while(Accept(IsWord("And") || IsSymbol("&&")))
				operands.Add(ParseNot());
			return GroupOperator.Combine(GroupOperatorType.And, operands);
		}
		CriteriaOperator ParseNot() {
			if(Accept(IsWord("Not") || IsSymbol("!")))
				return new UnaryOperator(UnaryOperatorType.Not, ParseNot());
			return ParseComparison();
		}
		static readonly Dictionary<string, BinaryOperatorType> binaryTypes = new Dictionary<string, BinaryOperatorType> {
			["="] = BinaryOperatorType.Equal, ["=="] = BinaryOperatorType.Equal, ["<>"] = BinaryOperatorType.NotEqual, ["!="] = BinaryOperatorType.NotEqual,
			["<"] = BinaryOperatorType.Less, ["<="] = BinaryOperatorType.LessOrEqual, [">"] = BinaryOperatorType.Greater, [">="] = BinaryOperatorType.GreaterOrEqual
		};
		CriteriaOperator ParseComparison() {
			var left = ParseOperand();
			if(Current.kind == Kind.Symbol && binaryTypes.TryGetValue(Current.text, out var type)) {
				pos++;
				return new BinaryOperator(left, ParseOperand(), type);
			}
			if(Accept(IsWord("In"))) {
				Expect("(");
				var items = new List<CriteriaOperator> { ParseOperand() };
				while(Accept(IsSymbol(",")))
					items.Add(ParseOperand());
				Expect(")");
				return new InOperator(left, items);
			}
			if(Accept(IsWord("Between"))) {
				Expect("(");
				var begin = ParseOperand();
				Expect(",");
				var end = ParseOperand();
				Expect(")");
				return new BetweenOperator(left, begin, end);
			}
			if(Accept(IsWord("Is"))) {
				bool not = Accept(IsWord("Not"));
				if(!Accept(IsWord("Null")))
					throw Error("'Null' expected after 'Is'");
				var isNull = new UnaryOperator(UnaryOperatorType.IsNull, left);
				return not ? new UnaryOperator(UnaryOperatorType.Not, isNull) : isNull;
			}
			return left;
		}
		CriteriaOperator ParseOperand() {
			var token = Current;
			pos++;
			switch(token.kind) {
				case Kind.Property:
					return new OperandProperty(token.text);
				case Kind.Value:
					return new OperandValue(token.value);
				case Kind.Symbol when token.text == "(":
					var inner = ParseOr();
					Expect(")");
					return inner;
				case Kind.Symbol when token.text == "-" && Current.kind == Kind.Value && Current.value is not (string or bool or null or DateTime or TimeSpan):
					return new OperandValue(Negate(tokens[pos++].value));
				case Kind.Name:
					if(token.text.Equals("True", StringComparison.OrdinalIgnoreCase) || token.text.Equals("False", StringComparison.OrdinalIgnoreCase))
						return new OperandValue(token.text.Length == 4);
					if(token.text.Equals("Null", StringComparison.OrdinalIgnoreCase))
						return new OperandValue(null);
					if(!IsSymbol("("))
						return new OperandProperty(token.text);
					if(!Enum.TryParse(token.text, true, out FunctionOperatorType function))
						throw Error("Unknown function '" + token.text + "'");
					pos++;
					var args = new List<CriteriaOperator>();
					if(!IsSymbol(")")) {
						do args.Add(ParseOr()); while(Accept(IsSymbol(",")));
					}
					Expect(")");
					// Any function call without exactly two arguments is rejected in this stub,
					// while the vendor's criteria language also has functions that take one
					// argument or more than two.
					if(args.Count != 2)
						throw Error(function + " takes two arguments");
					return new FunctionOperator(function, args.ToArray());
			}
			throw Error("Operand expected at '" + token.text + "'");
		}
		static object Negate(object value) => value switch {
			int i => -i,
			long l => -l,
			double d => -d,
			decimal m => -m,
			_ => throw Error("Cannot negate '" + value + "'")
		};
		void Tokenize(string s) {
			int i = 0;
			while(i < s.Length) {
				char c = s[i];
				if(char.IsWhiteSpace(c)) {
					i++;
				} else if(c == '[') {
					int end = s.IndexOf(']', i);
					if(end < 0)
						throw Error("Missing ']'");
					tokens.Add((Kind.Property, s.Substring(i + 1, end - i - 1), null));
					i = end + 1;
				} else if(c == '\'') {
					var text = new System.Text.StringBuilder();
					for(i++; ; i++) {
						if(i >= s.Length)
							throw Error("Unterminated string");
						if(s[i] == '\'') {
							if(i + 1 < s.Length && s[i + 1] == '\'')
								i++;
							else
								break;
						}
						text.Append(s[i]);
					}
					i++;
					tokens.Add((Kind.Value, text.ToString(), text.ToString()));
				} else if(c == '#') {
					int end = s.IndexOf('#', i + 1);
					if(end < 0)
						throw Error("Missing '#'");
					string text = s.Substring(i + 1, end - i - 1);
					tokens.Add((Kind.Value, text, ParseDate(text)));
					i = end + 1;
				} else if(char.IsDigit(c) || c == '.' && i + 1 < s.Length && char.IsDigit(s[i + 1])) {
					int start = i;
					while(i < s.Length && (char.IsDigit(s[i]) || s[i] == '.'))
						i++;
					if(i + 1 < s.Length && (s[i] == 'e' || s[i] == 'E') && (char.IsDigit(s[i + 1]) || s[i + 1] is '-' or '+' && i + 2 < s.Length && char.IsDigit(s[i + 2]))) {
						for(i += 2; i < s.Length && char.IsDigit(s[i]); i++) { }
					}
					string text = s.Substring(start, i - start);
					bool isDecimal = i < s.Length && (s[i] == 'm' || s[i] == 'M');
					if(isDecimal)
						i++;
					tokens.Add((Kind.Value, text, ParseNumber(text, isDecimal)));
				} else if(char.IsLetter(c) || c == '_') {
					int start = i;
					while(i < s.Length && (char.IsLetterOrDigit(s[i]) || s[i] == '_' || s[i] == '.'))
						i++;
					tokens.Add((Kind.Name, s.Substring(start, i - start), null));
				} else {
					string two = i + 1 < s.Length ? s.Substring(i, 2) : null;
					// Arithmetic operators such as '+', '*' and '/' raise an error in this stub,
					// and '-' is accepted only where it negates a numeric literal, while the
					// vendor's criteria language accepts arithmetic expressions.
					string symbol = two is "<=" or ">=" or "<>" or "!=" or "==" or "&&" or "||" ? two : "=<>!(),-".IndexOf(c) >= 0 ? c.ToString() : throw Error("Unexpected character '" + c + "'");
					tokens.Add((Kind.Symbol, symbol, null));
					i += symbol.Length;
				}
			}
			tokens.Add((Kind.End, "end of text", null));
		}
		static object ParseNumber(string text, bool isDecimal) {
			var style = NumberStyles.Float;
			var culture = CultureInfo.InvariantCulture;
			if(isDecimal && decimal.TryParse(text, style, culture, out var m))
				return m;
			if(!isDecimal && text.IndexOfAny(new[] { '.', 'e', 'E' }) < 0) {
				if(int.TryParse(text, style, culture, out var n))
					return n;
				if(long.TryParse(text, style, culture, out var l))
					return l;
			}
			if(!isDecimal && double.TryParse(text, style, culture, out var d))
				return d;
			throw Error("Bad number '" + text + "'");
		}
		static object ParseDate(string text) {
			if(text.TrimStart('-').IndexOfAny(new[] { '-', '/' }) < 0 && TimeSpan.TryParse(text, CultureInfo.InvariantCulture, out var time))
				return time;
			if(DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out var date))
				return date;
			throw Error("Bad date '" + text + "'");
		}
	}
}
