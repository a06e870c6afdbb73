/*
 * Holds named result tables in a case-insensitive dictionary, and also declares the server reply
 * that wraps them. Tables can be reached by name or by position, where position follows the
 * dictionary's enumeration order. RefreshData raises PropertyChanged with a null name, so bound
 * views re-read every value.
 */
using framewordv2.Module;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace framewordv2
{
    [Serializable]
    public class ReturnData
    {
        public bool status { get; set; }
        public string message { get; set; }
        public RenrelorDataSet data { get; set; }
        public List<int> noRow { get; set; }
    }
    public class RenrelorDataSet : Dictionary<string, RenrelorDataTable>, INotifyPropertyChanged
    {
        /// <summary>
        /// Keys compare ignoring case, so "table0" and "Table0" name the same table.
        /// </summary>
        public RenrelorDataSet() : base(StringComparer.OrdinalIgnoreCase)
        {
        }

        public RenrelorDataTable this[int index]
        {
            get
            {
                return this.ElementAt(index).Value;
            }
        }
        public RenrelorDataTable Tables(int Index)
        {
            return this.ElementAt(Index).Value;
        }
        public RenrelorDataTable Tables(string tablename)
        {
            return this[tablename];
        }

        public void RemoverAt(int Index)
        {
            this.Remove(this.ElementAt(Index).Key);
        }
        public void Remover(string tablename)
        {
            this.Remove(tablename);
        }
        public object TableName(int Index)
        {
            return this.ElementAt(Index).Key;
        }

        /// <summary>
        /// Picks the first free name "Table" plus i, for i below Count. With only "Table" present
        /// the new table becomes "Table0", and an empty set keeps the plain name "Table".
        /// </summary>
        public void Add(RenrelorDataTable objectdata)
        {
            string sTable = "Table";
            for (int i = 0; i < this.Count; i++)
            {
                if (!this.ContainsKey(sTable + i.ToString()))
                {
                    sTable = (sTable + i.ToString());
                    break;
                }
            }
            this.Add(sTable, objectdata);
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public void RefreshData()
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(null));
            }
        }
    }
}
