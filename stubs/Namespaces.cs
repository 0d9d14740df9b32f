// Stand-ins for plugins whose namespaces the scripts import without using any member: Vuforia, the
// barcode scanner (BarcodeScanner, BarcodeScanner.Scanner, BarcodeScannerCustom.Scanner) and its
// logger (Wizcorp.Utils.Logger). A namespace exists in an assembly only through a type, so each
// holds one empty internal class.
namespace Vuforia { internal static class Plugin { } }
namespace BarcodeScanner { internal static class Plugin { } }
namespace BarcodeScanner.Scanner { internal static class Plugin { } }
namespace BarcodeScannerCustom.Scanner { internal static class Plugin { } }
namespace Wizcorp.Utils.Logger { internal static class Plugin { } }
