/*
 * Rebuilds an MRU200 memory tree so every root becomes a customer whose ground nodes sit inside
 * generated facilities. Each root is copied into a new Customer node, and for each direct Ground
 * child a default facility is created holding a default grounding that takes over the ground's
 * children. Other direct children of the roots are not carried into the new nodes. Errors are
 * logged and swallowed, and since the root list is assigned only after every root is built, a
 * failure leaves the structure unchanged.
 */
using BriviNia.Structures.Base;
using BelvoVan.Components;
using System;
using System.Collections.Generic;

namespace BelvoVan.MemoryConverter
{
    internal class MRU200MemoryStructureConverter
    {
        #region fields & properties

        private DefaultMemoryNodeGenerator _groundNodeGenerator;
        private DefaultMemoryNodeGenerator _facilityNodeGenerator;
        #endregion

        #region constructor
        public MRU200MemoryStructureConverter()
        {
            _groundNodeGenerator = new DefaultMemoryNodeGenerator(99999);
            _facilityNodeGenerator = new DefaultMemoryNodeGenerator(99999);
        }

        #endregion

        #region public methods
        public void ConvertMRU200Structure(ref MemoryStructure structure)
        {
            try
            {
                FillEmptyGroundDetails(ref structure);
            }
            catch (Exception ex)
            {
                Helpers.Logger.LogError(ex);
            }
        }

        #endregion

        #region private methods
        private void FillEmptyGroundDetails(ref MemoryStructure structure)
        {
            var newList = new List<MemoryNode>();
            for(int i =0; i < structure.MemoryNodes.Count; i++)
            {
                MemoryNode newCustomer = new MemoryNode();
                // Shares the dictionary object with the old root rather than copying it.
                newCustomer.NodeParameters = structure.MemoryNodes[i].NodeParameters;
                newCustomer.NodeType = MemoryStructure.NodeType.Customer;
                FillGroundsDetailsInCustomer(structure.MemoryNodes[i], ref newCustomer);
                newList.Add(newCustomer);
            }
            structure.MemoryNodes = newList;
        }

        private void FillGroundsDetailsInCustomer(MemoryNode node, ref MemoryNode newCustomer)
        {
            for (int i = 0; i < node.ChildNodes.Count; i++)
            {
                if (MemoryStructure.NodeType.Ground == node.ChildNodes[i].NodeType)
                {
                    // Each ground gets its own facility and grounding, drawn from separate
                    // generators.
                    MemoryNode newFacility = _facilityNodeGenerator.GetDefaultFacility();
                    newFacility.ChildNodes = new List<MemoryNode>();
                    MemoryNode newGround = _groundNodeGenerator.GetDefaultGrounding();
                    newGround.ChildNodes = node.ChildNodes[i].ChildNodes;
                    // Created only once a ground is found, so a customer without grounds keeps
                    // whatever ChildNodes a new MemoryNode starts with.
                    if (newCustomer.ChildNodes == null)
                        newCustomer.ChildNodes = new List<MemoryNode>();
                    newFacility.ChildNodes.Add(newGround);
                    newCustomer.ChildNodes.Add(newFacility);

                }
            }      
        }       
        #endregion 
    }
}
