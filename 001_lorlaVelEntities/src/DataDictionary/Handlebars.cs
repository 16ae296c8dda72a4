/*
 * Holds handlebar values for display. Each key in EntityValues maps to label and value pairs, and
 * the constructor starts the dictionary empty.
 */
using System.Collections.Generic;

namespace lorlaVel.Entities.DataDictionary{
	public class HandlebarField{
        public HandlebarField() { }

        public string Label { get; set; }

        public string Value { get; set; }
    }

    public class Handlebars{
        public Handlebars() {
            EntityValues = new Dictionary<string, IEnumerable<HandlebarField>>();
        }
        
        public IDictionary<string, IEnumerable<HandlebarField>> EntityValues { get; set; }
    }
}
