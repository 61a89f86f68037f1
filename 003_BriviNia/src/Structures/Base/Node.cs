/*
 * Plain data holder for one entry of a NodeTree. It holds a type, a name and address details, a
 * raw page number, result sets, an id and a parent id, and measurement entries with a count and
 * point descriptions. The properties read and write their fields without checks.
 */
using System;
using System.Collections.Generic;

namespace BriviNia.Structures.Base
{
    public class Node
    {
        private TreeNodeType _typ;
        private string _name;
        private string _city;
        private string _address;
        private string _zipCode;
        private string _attention;
        private UInt32 _RawPage;
        private List<ResultSet> _value;
        /// <summary>
        /// NodeTree keeps nodes in a flat list, so any parent and child link exists only through ID
        /// and IDparent. Nothing here checks that a node with the parent's ID exists.
        /// </summary>
        private int _id;
        private int _idParent;
        private List<Meters.Enrty> _MeasEntry;
        /// <summary>
        /// Set on its own; this class never updates it when entries are added, so it can differ
        /// from MeasEntry.Count.
        /// </summary>
        private Int32 _MeasCount;
        /// <summary>
        /// Not created by the constructor, so it stays null until a caller assigns a list.
        /// </summary>
        private System.Collections.Generic.List<string> _DescriptionMeasPoitn;

        public TreeNodeType Typ
        {
            get
            {
                return _typ;
            }

            set
            {
                _typ = value;
            }
        }

        public string Name
        {
            get
            {
                return _name;
            }

            set
            {
                _name = value;
            }
        }

        public string City
        {
            get
            {
                return _city;
            }

            set
            {
                _city = value;
            }
        }

        public string Address
        {
            get
            {
                return _address;
            }

            set
            {
                _address = value;
            }
        }

        public string ZipCode
        {
            get
            {
                return _zipCode;
            }

            set
            {
                _zipCode = value;
            }
        }

        public string Attention
        {
            get
            {
                return _attention;
            }

            set
            {
                _attention = value;
            }
        }

        public uint RawPage
        {
            get
            {
                return _RawPage;
            }

            set
            {
                _RawPage = value;
            }
        }

        /// <summary>
        /// The setter can replace the list, even with null; the constructor's empty list is only a
        /// starting value.
        /// </summary>
        public List<ResultSet> Value
        {
            get
            {
                return _value;
            }

            set
            {
                _value = value;
            }
        }

        public int ID
        {
            get
            {
                return _id;
            }

            set
            {
                _id = value;

            }
        }

        public int IDparent
        {
            get
            {
                return _idParent;
            }

            set
            {
                _idParent = value;
            }
        }

        public List<Meters.Enrty> MeasEntry
        {
            get
            {
                return _MeasEntry;
            }

            set
            {
                _MeasEntry = value;
            }
        }

        public int MeasCount
        {
            get
            {
                return _MeasCount;
            }

            set
            {
                _MeasCount = value;
            }
        }

        public System.Collections.Generic.List<string> DescriptionMeasPoitn
        {
            get
            {
                return _DescriptionMeasPoitn;
            }

            set
            {
                _DescriptionMeasPoitn = value;
            }
        }

        /// <summary>
        /// Lists for results and measurement entries start empty, and the five text fields start as
        /// empty strings, so a fresh node can be filled and read without null checks. The IDs,
        /// RawPage and MeasCount start at 0, and Typ starts at its zero value.
        /// </summary>
        public Node()
        {
            _value = new List<ResultSet>();
            _MeasEntry = new List<Meters.Enrty>();
            _name = "";
            _city = "";
            _address = "";
            _zipCode = "";
            _attention = "";
        }
    }
}
