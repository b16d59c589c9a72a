/*
 * The five arithmetic operations available, including modulo.
 */
namespace Caffeine.Flow.Nodes.Logic.Math
{
    public enum MathOperator
    {
        Add,
        Substract,
        Multiplication,
        Division,
        Modulo
    }
}
