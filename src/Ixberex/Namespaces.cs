// Namespaces that the game's files import and that hold nothing the game calls.
namespace DataCenter { }
namespace QarthTool { }
