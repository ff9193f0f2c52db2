/*
 * Returns the extras of a location bundle as string key/value pairs.
 */
using System.Collections.Generic;

namespace SolvaLin.Interfaces
{
    public interface IExtraLocationValues
    {
        Dictionary<string, string> GetLocationBundleExtras();
    }
}
