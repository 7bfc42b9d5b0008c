// Named by `using` in some files; they hold no types of their own.
namespace Ninja_OK_Protocols { }
namespace CustomDataTypes { }
