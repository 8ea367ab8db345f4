// EditorForm.cs imports these namespaces (the info popup and busy spinner kinds of control);
// none of their types is used by the code in the tree, so they are declared empty.
namespace valdaNiaEditor.InfoBox { }
namespace valdaNiaEditor.Spinners { }
namespace Translator_V2 { }
