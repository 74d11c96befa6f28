// A stand-in for Boo's runtime library: the empty namespaces that four scripts name in `using`.
// The Boo.Lang package is not served, and nothing in them is called.
namespace Boo.Lang { }
namespace Boo.Lang.Runtime { }
