/*
 * Serializable value pair of a sheet name and a long id.
 */
using System;

namespace Assets.SimpleLocalization
{
    [Serializable]
    public struct Sheet
    {
        public string Name;
        public long Id;
    }
}
