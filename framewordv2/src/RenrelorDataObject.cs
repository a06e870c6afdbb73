/*
 * Provides a lightweight table model for binding. Rows are case-insensitive name-to-value
 * dictionaries that raise change notifications, and a table is an observable collection of rows
 * plus a template row (itemtemp) that defines the columns. The group, sort and search column names
 * set on a table are pushed to the template and to every row, and each row derives valuegroup,
 * valuekeySort and valuekeySearch from them. Filtering converts the rows to a
 * System.Data.DataTable through JSON and maps the matches back to the original row objects.
 * RenrelorDataView keeps a filter string and refills one bound collection from the table.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;

namespace framewordv2
{
    public class RenrelorDataTable : ObservableCollection<RenrelorDataRow>
    {
        public RenrelorDataTable(IEnumerable<RenrelorDataRow> collection) : base(collection)
        { }
        public RenrelorDataTable() : base()
        { }
        /// <summary>
        /// The setter writes to itemtemp before touching any row, so itemtemp must be assigned
        /// first or the setter throws.
        /// </summary>
        string _columngroup;
        public string columngroup
        {
            get { return _columngroup; }
            set
            {
                _columngroup = value;
                this.itemtemp.columngroup = _columngroup;
                foreach (var r in this)
                {
                    r.columngroup = _columngroup;
                }
            }
        }
        string _columnsort = "";
        public string columnsort
        {
            get { return _columnsort; }
            set
            {

                // The value goes to each row's ColumnkeySort, which is the key that valuekeySort
                // reads.
                this.itemtemp.ColumnkeySort = value;
                foreach (var r in this)
                {

                    r.ColumnkeySort = value;
                }
            }
        }
        string _listfieldSearch;
        public string listfieldSearch
        {
            get { return _listfieldSearch; }
            set
            {
                // Setting this on each row makes that row rebuild its valuekeySearch.
                _listfieldSearch = value;
                this.itemtemp.listfieldSearch = value;
                foreach (var r in this)
                {
                    r.listfieldSearch = value;
                }
            }
        }
        /// <summary>
        /// This template row supplies the column names for Columns and ContainColumn and the key
        /// set for NewRow. Copy and Clone copy it.
        /// </summary>
        public RenrelorDataRow itemtemp { get; set; }
        public RenrelorDataRow Rows(int Index)
        {
            return this[Index];
        }
        public List<RenrelorDataRow> Rows()
        {
            return this.ToList();
        }
        /// <summary>
        /// The new row has the template's keys with zeroed values of the same types. It is not
        /// added to the table, so callers must Add it.
        /// </summary>
        public RenrelorDataRow NewRow()
        {
            RenrelorDataRow newrow = this.itemtemp.Clone();
            newrow.columngroup = this.itemtemp.columngroup;
            newrow.ColumnkeySort = this.itemtemp.ColumnkeySort;
            newrow.listfieldSearch = this.itemtemp.listfieldSearch;
            return newrow;
        }
        public bool ContainColumn(string columnname)
        {
            if (itemtemp == null) { return false; }
            return this.itemtemp.ContainsKey(columnname);
        }
        public List<string> Columns()
        {
            return this.itemtemp.Keys.ToList();
        }
        public List<RenrelorDataRow> Select(string strfillter)
        {
            // An empty table, a null or blank filter, and "1=1" all return every row without
            // building a DataTable.
            if (this.Count < 1) return this.ToList();
            if (string.IsNullOrEmpty(strfillter))
            {
                return this.ToList();
            }
            if (strfillter.Trim() == "")
            {
                return this.ToList();
            }
            if (strfillter.Trim() == "1=1")
            {
                return this.ToList();
            }
            // The rows are serialized and read back as a DataTable, whose column types Json.NET
            // infers from the values. The filter then uses DataTable.Select expression syntax, and
            // an invalid expression throws.
            DataTable dt = JsonConvert.DeserializeObject<System.Data.DataTable>(JsonConvert.SerializeObject(this));
            DataRow[] isel = dt.Select(strfillter);
            List<RenrelorDataRow> ldata = new List<RenrelorDataRow>();
            foreach (var ss in isel)
            {
                // The DataTable keeps the rows' order, so a match's index points to the same
                // position in this collection. For example, rows A, B, C where only B matches
                // gives index 1, which maps to this[1]. The result holds the original row objects,
                // not copies.
                ldata.Add(this.Rows(dt.Rows.IndexOf(ss)));
            }
            return ldata;
        }
        /// <summary>
        /// Same filtering as Select, returned as a new bindable collection.
        /// </summary>
        public ObservableCollection<RenrelorDataRow> SelectData(string strfillter)
        {
            if (this.Count < 1) return new ObservableCollection<RenrelorDataRow>(this);
            if (string.IsNullOrEmpty(strfillter))
            {
                return new ObservableCollection<RenrelorDataRow>(this);
            }
            if (strfillter.Trim() == "")
            {
                return new ObservableCollection<RenrelorDataRow>(this);
            }
            if (strfillter.Trim() == "1=1")
            {
                return new ObservableCollection<RenrelorDataRow>(this);
            }
            DataTable dt = JsonConvert.DeserializeObject<System.Data.DataTable>(JsonConvert.SerializeObject(this));
            DataRow[] isel = dt.Select(strfillter);
            ObservableCollection<RenrelorDataRow> ldata = new ObservableCollection<RenrelorDataRow>();
            foreach (var ss in isel)
            {
                ldata.Add(this.Rows(dt.Rows.IndexOf(ss)));
            }
            return ldata;
        }
        public RenrelorDataTable Copy()
        {
            // The new table holds the same row objects, so an edit to a row shows in both tables.
            // columngroup and listfieldSearch are set after itemtemp because their setters
            // dereference the template.
            RenrelorDataTable newre = new RenrelorDataTable(this);
            newre.itemtemp = this.itemtemp.Copy();
            newre.columngroup = this.columngroup;
            newre.listfieldSearch = this.listfieldSearch;
            return newre;
        }
        public RenrelorDataTable Clone()
        {
            // Rows are passed in and then cleared, which leaves an empty table that has only a
            // copy of the template.
            RenrelorDataTable newre = new RenrelorDataTable(this);
            newre.itemtemp = this.itemtemp.Copy();
            newre.Clear();
            return newre;
        }
        public RenrelorDataTable Clone(string fillter)
        {
            RenrelorDataTable newre = new RenrelorDataTable(this);
            newre.itemtemp = this.itemtemp.Copy();
            newre.Clear();
            foreach (var re in this.Select(fillter))
            {
                // Each matching row is copied, so the new table's rows are separate dictionaries.
                // The values they hold are still shared references.
                newre.Add(re.Copy());
            }
            newre.columngroup = this.columngroup;
            newre.listfieldSearch = this.listfieldSearch;
            return newre;
        }

    }

    /// <summary>
    /// The keys use OrdinalIgnoreCase, so "Ma_Dvcs" and "MA_DVCS" name the same column.
    /// </summary>
    public class RenrelorDataRow : Dictionary<string, object>, INotifyPropertyChanged
    {
        /// <summary>
        /// The argument is not read. This constructor only sets the key comparer, and Clone and
        /// Copy fill the keys themselves.
        /// </summary>
        public RenrelorDataRow(RenrelorDataRow renrelorDataRow) : base(StringComparer.OrdinalIgnoreCase) { }
        public RenrelorDataRow() : base(StringComparer.OrdinalIgnoreCase) { }
        string _columngroup;
        public string columngroup
        {
            get { return _columngroup; }
            set { _columngroup = value; }
        }
        public object valuegroup
        {
            get
            {
                // Throws if the group column is unset or missing from this row.
                return this[_columngroup];
            }
        }
        string _ColumnkeySort;
        public string ColumnkeySort
        {
            get { return _ColumnkeySort; }
            set { _ColumnkeySort = value; }
        }
        public object valuekeySort
        {
            get
            {
                return this[ColumnkeySort];
            }
        }
        /// <summary>
        /// Holds a comma-separated list of column names. Setting it rebuilds valuekeySearch.
        /// </summary>
        string _listfieldSearch;
        public string listfieldSearch
        {
            get { return _listfieldSearch; }
            set
            {
                _listfieldSearch = value;
                valuekeySearch = "";
                if (string.IsNullOrEmpty(_listfieldSearch))
                {
                    return;
                }
                // Names are split without trimming, so "a, b" looks up " b". Missing columns and
                // null values are skipped. Each value is added after a space, so columns Ma_kh =
                // "K1" and Ten = "An" give " K1 An".
                foreach (string columnname in _listfieldSearch.Split(','))
                {
                    if (this.ContainsKey(columnname) && this[columnname] != null)
                    {
                        if (this[columnname].GetType().Name.ToUpper() == "DATETIME")
                        {
                            // DateTime values are written as dd/MM/yyyy, so a search string can
                            // match the date as it is shown.
                            valuekeySearch = valuekeySearch + " " + ((DateTime)this[columnname]).ToString("dd/MM/yyyy");
                        }
                        else
                        {
                            valuekeySearch = valuekeySearch + " " + this[columnname].ToString();
                        }
                    }
                }
            }
        }
        public string valuekeySearch { get; set; }
        public event PropertyChangedEventHandler PropertyChanged;
        public object Items(int index)
        {
            // Positions follow the dictionary's enumeration order, not any column order set
            // elsewhere.
            return this.ElementAt(index).Value;
        }
        public object Items(string columnname)
        {
            return this[columnname];
        }
        public object Columns(int index)
        {
            return this.ElementAt(index).Value;
        }
        public object Columns(string columnname)
        {
            return this[columnname];
        }
        public void RefreshData()
        {
            // Nothing happens when no one has subscribed. Otherwise a null property name tells
            // listeners that every property changed, and then valuekeySearch is rebuilt from the
            // current values.
            if (PropertyChanged != null)
            {
                PropertyChanged.Invoke(this, new PropertyChangedEventArgs(null));
                if (!string.IsNullOrEmpty(_listfieldSearch))
                {
                    this.listfieldSearch = _listfieldSearch;
                }
            }
        }
        public RenrelorDataRow Clone()
        {
            RenrelorDataRow newrow = new RenrelorDataRow(this);
            foreach (var key in this.Keys)
            {
                if (base[key] == null)
                {
                    newrow[key] = null;
                }
                else
                {
                    // The cases match on the runtime type name of the current value, so the clone
                    // keeps each column's type but resets its value. DateTime becomes a fixed
                    // DateTime, numbers become zero and booleans become false. Any other type,
                    // including string, becomes an empty string.
                    switch (base[key].GetType().Name.ToLower())
                    {
                        case "datetime":
                            newrow[key] = new DateTime(1900, 1, 1);
                            break;
                        case "int32":
                            newrow[key] = 0;
                            break;
                        case "int64":
                            newrow[key] = 0L;
                            break;
                        case "decimal":
                            newrow[key] = Convert.ToDecimal(0);
                            break;
                        case "double":
                            newrow[key] = Convert.ToDouble(0);
                            break;
                        case "single":
                            newrow[key] = Convert.ToSingle(0);
                            break;
                        case "boolean":
                            newrow[key] = false;
                            break;
                        default:
                            newrow[key] = "";
                            break;
                    }
                }

            }
            return newrow;
        }
        public RenrelorDataRow Copy()
        {
            // The copy is shallow: each value is shared with the source row.
            RenrelorDataRow newrow = new RenrelorDataRow(this);
            foreach (var key in this.Keys)
            {
                newrow[key] = base[key];
            }
            return newrow;
        }
    }
    public class RenrelorDataView : INotifyPropertyChanged
    {
        public RenrelorDataTable Table { get; set; }
        RenrelorSmodb RenrelorSmodb = new RenrelorSmodb();
        string _stringfilter;
        public RenrelorDataView(RenrelorDataTable table)
        {
            Table = table;
        }
        /// <summary>
        /// The first assignment creates data from SelectData without a notification. Later
        /// assignments clear and refill the same collection instance, so views bound to data keep
        /// their reference, and then "stringfilter" is raised.
        /// </summary>
        public string stringfilter
        {
            get { return _stringfilter; }
            set
            {
                _stringfilter = value;
                if (data == null)
                {
                    data = Table.SelectData(value);
                }
                else
                {
                    data.Clear();
                    foreach (var ro in Table.SelectData(_stringfilter))
                    {
                        data.Add(ro);
                    }
                    NotifyPropertyChanged("stringfilter");
                }
            }
        }
        public ObservableCollection<RenrelorDataRow> data { get; set; }
        public event PropertyChangedEventHandler PropertyChanged;
        void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// This relies on data already existing, which happens only after stringfilter has been
        /// assigned at least once.
        /// </summary>
        public void RefreshData()
        {
            data.Clear();
            foreach (var ro in Table.SelectData(_stringfilter))
            {
                data.Add(ro);
            }
            NotifyPropertyChanged("RefreshData");
        }
    }
}
