/*
 * Possible outcomes of a run, from unset through cancelled, error, completed or invalid input.
 */
using Serilog;
using LORRAVIA.Serialization;
using LORRAVIAJson;
using System.Runtime.CompilerServices;

namespace LORRAVIA
{
    public enum ExitState { NotSet, NotRun, Cancelled, Error, Completed, InvalidInput }
}
