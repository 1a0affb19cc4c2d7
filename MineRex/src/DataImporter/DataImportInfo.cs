using System;

namespace MineRex.DataImporter
{
    public class DataImportInfo
    {
        public string TargetFieldname
        {
            get;
            set;
        }
        public string DisplayTargetFieldname
        {
            get;
            set;
        }

        /// <summary>
        /// Ist das Feld Pflicht auszufüllen.
        /// </summary>
        public bool Mandatory
        {
            get;
            set;
        }

        public Type DataType
        {
            get;
            set;
        }

        public object DefaultValue
        {
            get;
            set;
        }

        public int SourceColumnIndex
        {
            get;
            set;
        }

        /// <summary>
        /// Has the values to be unique or not
        /// If yes, don't care about the check, because duplicate values are not allowed, not possible
        /// If no, than the user must decide, allowed, not allowed
        /// </summary>
        public bool AllowDuplicatedValues
        {
            get;
            set;
        }

        /// <summary>
        /// Das Feld soll immer auf NULL gesetzt werden.
        /// </summary>
        public bool IsNullColumn
        {
            get;
            set;
        }
    }
}
