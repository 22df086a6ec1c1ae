// Markers for packages the scripts only import and never call (I2 Localization, Dreamteck Splines,
// MagneticScrollView, AKSaigyouji modules, Npm's singleton utilities): an empty type each, so the
// using lines compile.
namespace I2.Loc { public static class ImportedNamespace { } }
namespace Dreamteck.Splines { public static class ImportedNamespace { } }
namespace MagneticScrollView { public static class ImportedNamespace { } }
namespace AKSaigyouji.Modules { public static class ImportedNamespace { } }
namespace Npm.Scripts.Utils.Singleton { public static class ImportedNamespace { } }
