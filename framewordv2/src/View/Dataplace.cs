/*
 * Holds a bindable collection of items, each with three string fields; the constructor leaves the
 * collection null until a caller assigns one.
 */
using System.Collections.ObjectModel;

namespace framewordv2.View
{
    public class Dataplace
    {

        public ObservableCollection<item> data
        {
            get;
            set;
        }
        public Dataplace()
        {
        }
    }

    public class item
    {
        public string id { get; set; }
        public string name { get; set; }
        public string description { get; set; }

    }

}
