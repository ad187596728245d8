/*
 * Product kinds ending in UNKNOWN, and two version variants, A and B.
 */
namespace ConfigSettings
{
    public enum ProductType {	Item1,	Item2,	Item3,	Item4,	Bundle,	RemoveAD,	Subscribe,	UNKNOWN,}

    public enum VersionType {	Version_A,	Version_B}
}
