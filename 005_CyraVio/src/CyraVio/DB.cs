// MellaRa's ViewCallbacks and OptionsForm2 import CyraVio.DB for the hidden-string store (LookupKeys),
// which this build keeps in the global namespace (StringTable.cs); the namespace itself holds nothing.
namespace CyraVio.DB
{
}
