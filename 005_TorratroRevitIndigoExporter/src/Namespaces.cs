// Namespaces that some files import and that hold no class these files use.
namespace Torratro.Revit.IndigoExporter.IndigoExport { }
namespace Torratro.Revit.IndigoExporter.Exceptions { }
namespace Torratro.Revit.IndigoExporter.Mesher { }
namespace Torratro.Revit.IndigoExporter.Config.Xml { }
namespace Torratro.Revit.IndigoExporter.Types { }
namespace Torratro.Revit.IndigoExporter.Panels { }
