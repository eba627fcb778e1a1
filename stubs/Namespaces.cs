/*
 * Stands in for the namespaces the game's scripts import but take nothing from: the nuitrack
 * sensor SDK, LZ4Sharp, FrostweepGames.Plugins.NativeGallery and ViewIt. A namespace exists for
 * `using` only once it holds a type, so each holds one unused internal placeholder.
 */
namespace nuitrack { internal class Placeholder { } }

namespace LZ4Sharp { internal class Placeholder { } }

namespace FrostweepGames.Plugins.NativeGallery { internal class Placeholder { } }

namespace ViewIt { internal class Placeholder { } }
