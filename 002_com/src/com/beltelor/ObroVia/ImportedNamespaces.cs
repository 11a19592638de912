// Namespaces that files of the tree import although none of the types they use is in them;
// declared so that those imports resolve.
namespace com.beltelor.ObroVia.IAP {}
namespace com.beltelor.ObroVia.Scripts.Log {}
namespace Utils {}
