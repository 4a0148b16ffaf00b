/*
 * Data model for a reply that carries a message, a code, a list of DataItem entries and a list of
 * third-party login ways. Every value is kept as a string, including sizes and sort order, so
 * callers must convert them before doing any arithmetic or numeric ordering.
 */
using System.Collections.Generic;

namespace DallaRex.Xml
{
    class Language
    {
        public string Message
        {
            get;
            set;
        }

        public string Code
        {
            get;
            set;
        }

        public List<DataItem> Data
        {
            get;
            set;
        }

        public List<ThirdLoginWay> ThirdLoginList
        {
            get;
            set;
        }

    }

    /// <summary>
    /// One Data entry with display fields. Used, Sort, Width and Height hold raw text, not parsed
    /// numbers.
    /// </summary>
    public class DataItem
    {
        public string Used
        {
            get;
            set;
        }

        public string Name
        {
            get;
            set;
        }

        public string Sort
        {
            get;
            set;
        }

        public string Id
        {
            get;
            set;
        }

        public string Icon
        {
            get;
            set;
        }

        public string Height
        {
            get;
            set;
        }

        public string Width
        {
            get;
            set;
        }
    }

    /// <summary>
    /// One third-party login option with its id, icon and size, all stored as text.
    /// </summary>
    public class ThirdLoginWay
    {
        public string Id
        {
            get;
            set;
        }

        public string Width
        {
            get;
            set;
        }

        public string Height
        {
            get;
            set;
        }

        public string Icon
        {
            get;
            set;
        }
    }
}
