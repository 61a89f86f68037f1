/*
 * Declares an internal class whose only member is an empty constructor.
 */
namespace BelvoVan.TreeNodeManagers
{
    internal class PSIElectricalTreeNodeManager
    {
        public PSIElectricalTreeNodeManager()
        {

        }
    }
}
