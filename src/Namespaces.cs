// Namespaces that files import but that hold none of the classes here.
namespace SkyEngine { }
namespace SkyEngine.Battle { }
namespace AI { }
