/*
 * Checks MathExpression's parse-then-evaluate cycle: setExpression parses the text and turns every
 * unknown name into a variable, setVarValue fills those variables, and eval computes the result. A
 * failed parse is reported through the out error string, and eval then returns double.MaxValue.
 */
using System;
using LORRAVIA;
using Xunit;

namespace LORRAVIA.Tests
{
    public class ExpressionTests
    {
        [Fact]
        public void UnknownNamesBecomeVariablesThatCanBeSet()
        {
            var expr = new MathExpression();
            Assert.True(expr.setExpression("depth * 2 + sqrt (gamma^2)", out string error));
            Assert.Equal("", error);
            Assert.Equal(new[] { "depth", "gamma" }, expr.getVarNames());
            // A variable that has not been set holds double.MaxValue.
            Assert.Equal(double.MaxValue, expr.getVarValue("gamma"));
            expr.setVarValue("depth", 3);
            expr.setVarValue("gamma", -4);
            // 3 * 2 + sqrt((-4)^2) = 6 + 4 = 10, compared to 12 decimal places.
            Assert.Equal(10, expr.eval(), 12);
            // "pi" is the constant, not an unknown name.
            var circle = new MathExpression();
            Assert.True(circle.setExpression("2*pi", out _));
            Assert.Empty(circle.getVarNames());
            Assert.Equal(2 * Math.PI, circle.eval(), 12);
            // A name that holds the letters pi is a name of its own.
            var spin = new MathExpression();
            Assert.True(spin.setExpression("spin * pi", out _));
            spin.setVarValue("spin", 2);
            Assert.Equal(2 * Math.PI, spin.eval(), 12);
        }

        [Fact]
        public void SyntaxErrorsAreReportedNotRetried()
        {
            var expr = new MathExpression();
            Assert.False(expr.setExpression("2 + ", out string error));
            Assert.NotEqual("", error);
            // After a failed parse, eval returns double.MaxValue instead of throwing.
            Assert.Equal(double.MaxValue, expr.eval());
            Assert.False(expr.setExpression("a $ b", out error));
            Assert.StartsWith("Unexpected token", error);
            // Asking for a name the expression never declared throws instead of returning a
            // default.
            Assert.Throws<System.Collections.Generic.KeyNotFoundException>(() => expr.getVarValue("c"));
        }
    }
}
