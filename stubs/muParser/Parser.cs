// Stand-in for muParser (muParserNET, not served here): a small expression parser with the members MathExpression calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace muParser
{
    /// <summary>A value bound to a variable name; the parser reads Value at each Eval.</summary>
    public class ParserVariable
    {
        public ParserVariable(double value) { Value = value; }
        public double Value { get; set; }
    }

    public class ParserException : Exception
    {
        public ParserException(string message, string token, int position) : base(message)
        {
            Token = token;
            Position = position;
        }
        /// <summary>The text the error is about; the name itself for an unknown name.</summary>
        public string Token { get; }
        public int Position { get; }
    }

    /// <summary>
    /// Evaluates expressions with + - * / ^ (power, right-associative, binding tighter than a sign),
    /// parentheses, numbers, the constants _pi and _e, defined variables and the functions sin, cos,
    /// tan, asin, acos, atan, sinh, cosh, tanh, asinh, acosh, atanh, log2, log10, log, ln, exp, sqrt,
    /// sign, rint, abs (one argument) and min, max, sum, avg (one or more).
    /// </summary>
    public class Parser
    {
        private static readonly Dictionary<string, double> _constants = new Dictionary<string, double>
        {
            { "_pi", Math.PI }, { "_e", Math.E },
        };

        private static readonly Dictionary<string, Func<double, double>> _functions = new Dictionary<string, Func<double, double>>
        {
            { "sin", Math.Sin }, { "cos", Math.Cos }, { "tan", Math.Tan },
            { "asin", Math.Asin }, { "acos", Math.Acos }, { "atan", Math.Atan },
            { "sinh", Math.Sinh }, { "cosh", Math.Cosh }, { "tanh", Math.Tanh },
            { "asinh", x => Math.Log(x + Math.Sqrt(x * x + 1)) },
            { "acosh", x => Math.Log(x + Math.Sqrt(x * x - 1)) },
            { "atanh", x => 0.5 * Math.Log((1 + x) / (1 - x)) },
            { "log2", x => Math.Log(x, 2) }, { "log10", Math.Log10 }, { "log", Math.Log }, { "ln", Math.Log },
            { "exp", Math.Exp }, { "sqrt", Math.Sqrt }, { "sign", x => Math.Sign(x) },
            { "rint", x => Math.Round(x, MidpointRounding.AwayFromZero) }, { "abs", Math.Abs },
        };

        private static readonly Dictionary<string, Func<List<double>, double>> _multiArgFunctions = new Dictionary<string, Func<List<double>, double>>
        {
            { "min", a => a.Min() }, { "max", a => a.Max() }, { "sum", a => a.Sum() }, { "avg", a => a.Average() },
        };

        private readonly Dictionary<string, ParserVariable> _vars = new Dictionary<string, ParserVariable>();
        private string _expr = "";
        private int _pos;

        public void SetExpr(string expr)
        {
            _expr = expr ?? "";
        }

        public void DefineVar(string name, ParserVariable var)
        {
            if (string.IsNullOrEmpty(name) || char.IsDigit(name[0]) || !name.All(c => char.IsLetterOrDigit(c) || c == '_'))
                throw new ParserException("Invalid variable name \"" + name + "\".", name, 0);
            _vars[name] = var;
        }

        /// <summary>The defined variables by name; the entries are the variables themselves.</summary>
        public Dictionary<string, ParserVariable> GetVar()
        {
            return new Dictionary<string, ParserVariable>(_vars);
        }

        public double Eval()
        {
            _pos = 0;
            double value = ParseSum();
            SkipSpaces();
            if (_pos < _expr.Length)
            {
                if (_expr[_pos] == ')')
                    throw new ParserException("Unexpected parenthesis \")\" at position " + _pos + ".", ")", _pos);
                throw Unexpected(ReadToken());
            }
            return value;
        }

        /// <summary>
        /// In this stub, addition and subtraction are the lowest level parsed. muParser's default
        /// grammar also has comparison operators, the logical &amp;&amp; and ||, the ?: conditional
        /// and = assignment to variables. This stub reads none of them, so an expression that uses
        /// one fails in Eval with an unexpected-token error.
        /// </summary>
        private double ParseSum()
        {
            double value = ParseProduct();
            while (true)
            {
                SkipSpaces();
                if (Accept('+')) value += ParseProduct();
                else if (Accept('-')) value -= ParseProduct();
                else return value;
            }
        }

        private double ParseProduct()
        {
            double value = ParseSign();
            while (true)
            {
                SkipSpaces();
                if (Accept('*')) value *= ParseSign();
                else if (Accept('/')) value /= ParseSign();
                else return value;
            }
        }

        private double ParseSign()
        {
            SkipSpaces();
            if (Accept('-')) return -ParseSign();
            if (Accept('+')) return ParseSign();
            return ParsePower();
        }

        private double ParsePower()
        {
            double value = ParsePrimary();
            SkipSpaces();
            if (Accept('^'))
                return Math.Pow(value, ParseSign());
            return value;
        }

        private double ParsePrimary()
        {
            SkipSpaces();
            if (_pos >= _expr.Length)
                throw new ParserException("Unexpected end of expression at position " + _pos + ".", "", _pos);

            char c = _expr[_pos];
            if (c == '(')
            {
                int open = _pos++;
                double value = ParseSum();
                SkipSpaces();
                if (!Accept(')'))
                    throw new ParserException("Missing parenthesis at position " + open + ".", "(", open);
                return value;
            }
            if (char.IsDigit(c) || c == '.')
                return ParseNumber();
            if (char.IsLetter(c) || c == '_')
                return ParseName();
            throw Unexpected(ReadToken());
        }

        private double ParseNumber()
        {
            int start = _pos;
            while (_pos < _expr.Length && (char.IsDigit(_expr[_pos]) || _expr[_pos] == '.')) _pos++;
            if (_pos < _expr.Length && (_expr[_pos] == 'e' || _expr[_pos] == 'E'))
            {
                int mark = _pos++;
                if (_pos < _expr.Length && (_expr[_pos] == '+' || _expr[_pos] == '-')) _pos++;
                if (_pos < _expr.Length && char.IsDigit(_expr[_pos]))
                    while (_pos < _expr.Length && char.IsDigit(_expr[_pos])) _pos++;
                else
                    _pos = mark;
            }
            string text = _expr.Substring(start, _pos - start);
            if (!double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out double value))
            {
                _pos = start;
                throw Unexpected(text);
            }
            return value;
        }

        private double ParseName()
        {
            int start = _pos;
            while (_pos < _expr.Length && (char.IsLetterOrDigit(_expr[_pos]) || _expr[_pos] == '_')) _pos++;
            string name = _expr.Substring(start, _pos - start);

            SkipSpaces();
            bool call = _pos < _expr.Length && _expr[_pos] == '(';
            if (call && (_functions.ContainsKey(name) || _multiArgFunctions.ContainsKey(name)))
            {
                int open = _pos++;
                var args = new List<double> { ParseSum() };
                SkipSpaces();
                while (Accept(','))
                {
                    args.Add(ParseSum());
                    SkipSpaces();
                }
                if (!Accept(')'))
                    throw new ParserException("Missing parenthesis at position " + open + ".", "(", open);
                if (_functions.TryGetValue(name, out var f))
                {
                    if (args.Count != 1)
                        throw new ParserException("Too many parameters for function \"" + name + "\" at position " + start + ".", name, start);
                    return f(args[0]);
                }
                return _multiArgFunctions[name](args);
            }

            if (_vars.TryGetValue(name, out ParserVariable var))
            {
                if (call)
                    throw new ParserException("Unexpected parenthesis \"(\" at position " + _pos + ".", "(", _pos);
                return var.Value;
            }
            if (_constants.TryGetValue(name, out double constant) && !call)
                return constant;

            _pos = start;
            throw Unexpected(name);
        }

        private ParserException Unexpected(string token)
        {
            return new ParserException("Unexpected token \"" + token + "\" found at position " + _pos + ".", token, _pos);
        }

        /// <summary>Reads the token at the current position (a name, or one character) for an error message.</summary>
        private string ReadToken()
        {
            int end = _pos;
            while (end < _expr.Length && (char.IsLetterOrDigit(_expr[end]) || _expr[end] == '_')) end++;
            return end > _pos ? _expr.Substring(_pos, end - _pos) : _expr.Substring(_pos, 1);
        }

        private bool Accept(char c)
        {
            if (_pos < _expr.Length && _expr[_pos] == c)
            {
                _pos++;
                return true;
            }
            return false;
        }

        private void SkipSpaces()
        {
            while (_pos < _expr.Length && char.IsWhiteSpace(_expr[_pos])) _pos++;
        }
    }
}
