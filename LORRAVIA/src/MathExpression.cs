using System;
using System.Collections.Generic;
using System.Linq;
using muParser;

namespace LORRAVIA
{
    public class MathExpression
    {
        Parser _muExpr = new Parser();

        /// <summary>
        /// muParser throws an exception if an operation it treats as a function uses
        /// an unknown identifier. Keeps adding unknown identifiers as variables until
        /// parser can finish execution.
        /// </summary>
        /// <param name="expression">The expression to parse</param>
        /// <param name="errorString">Containes non-empty string if an unrecoverable parsing error occured</param>
        /// <returns>true if no exception is thrown,false otherwise</returns>
        public bool setExpression(string expression, out string errorString)
        {
            bool success = true;
            errorString = "";
            string modExpression = this.removeWhiteSpaceInFunctionCall(expression);
            // Every "pi" standing as a name of its own becomes muParser's built-in "_pi"; longer
            // names that hold it, such as "spin", stay as they are.
            if (modExpression.Contains("pi"))      // if they are not using parenthesis, between an execution results can be wrong (ex. "4 * pi - 1" = "4 * pi_ - 1")
            {
                modExpression = System.Text.RegularExpressions.Regex.Replace(modExpression, @"\bpi\b", "_pi"); // muParser has built in 'pi', in caes they use python math.pi
            }
            _muExpr.SetExpr(modExpression);

            bool retry = true;
            // Each failure on an unknown alphanumeric token defines that token as a variable set
            // to Double.MaxValue and runs the evaluation again. This ends when evaluation succeeds
            // or a different error comes up.
            do
            {
                try
                {
                    _muExpr.Eval();
                    retry = false; // since expression eval took place successfully
                }
                catch (ParserException ex)
                {
                    if (ex.Token != null && ex.Token != ""
                        && string.Compare(ex.Message, 0, "Unexpected token", 0, "Unexpected token".Length) == 0
                        && ex.Token.All(char.IsLetterOrDigit))
                    {
                        retry = true;
                        ParserVariable var = new ParserVariable(Double.MaxValue);
                        _muExpr.DefineVar(ex.Token, var);
                    }
                    else
                    {
                        retry = false;
                        success = false;
                        errorString = ex.Message;
                    }
                }
            }
            while (retry);

            return success;
        }

        /// <summary>
        /// Parses a string (mathematical exppression) to remove 
        /// all whitespaces between the argument list of a function call 
        /// so that muParser can properly parse functions with arguments
        /// that contain muParser reserved symbols and characters(pi.cos()) 
        /// as valid variable identifiers to substitute their values for.
        /// </summary>
        /// <param name="expression">The expression to parse</param>
        /// <returns>The parsed expression where all white space characters inside
        /// the argument list has been removed (for example "log(3 + 4)" will be converted
        /// to "log(3+4)")</returns>
        protected string removeWhiteSpaceInFunctionCall(string expression)
        {
            string modifiedExpression = "";
            bool isArgList = false;
            // Scans from right to left, so whitespace just before each '(' is dropped. For
            // example, "log (3)" becomes "log(3)". Whitespace inside the brackets is kept.
            for (int i = expression.Length - 1; i >= 0; i--)
            {
                bool appendToModExpr = true;
                if (expression[i] == '(')
                    isArgList = true;
                else if(isArgList)
                {
                    if (Char.IsWhiteSpace(expression, i))
                        appendToModExpr = false;
                    else
                        isArgList = false;
                }

                if (appendToModExpr)
                    modifiedExpression = expression[i] + modifiedExpression;
            }
            return modifiedExpression;
        }

        public IReadOnlyList<string> getVarNames()
        {
            var parserMap = _muExpr.GetVar();

            return parserMap.Keys.ToList();
        }

        public double getVarValue(string varName)
        {
            var parserMap = _muExpr.GetVar();
            // Throws KeyNotFoundException for a name that is not defined.
            return parserMap[varName].Value;
        }

        public void setVarValue(string varName, double varValue)
        {
            var parserMap = _muExpr.GetVar();
            parserMap[varName].Value = varValue;
        }

        /// <summary>
        /// Try to execute the expression.
        /// </summary>
        /// <returns>
        /// Returns result of expression execution. Because muParser eval() throws exceptions for invalid
        /// execution, Double.MaxValue is returned to indicate a error occured during execution.
        /// </returns>
        public double eval()
        {
            // Double.MaxValue means evaluation failed. Because unknown variables also default to
            // that value, it can be a real result too.
            double rtnVal = Double.MaxValue;
            try
            {
                rtnVal = _muExpr.Eval();
            }
            catch(ParserException)
            {
                rtnVal = Double.MaxValue;
            }
            return rtnVal;
        }
    }
}
