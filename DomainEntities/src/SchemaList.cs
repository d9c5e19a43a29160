using System;
using System.Collections.Generic;

namespace DomainEntities
{
    /// <summary>
    /// The UserDisplaySchemaList.cs stores its deleted Schemas in here.
    /// But the list is empty if no user managemant is performed. So a simple
    /// call for DeletedSchemas.Count must be done.
    /// </summary>
    public class SchemaList : System.ComponentModel.BindingList<Schema>
    {
        private List<Schema> _deletedSchemas = new List<Schema>();

        public System.Collections.Generic.List<Schema> DeletedSchemas
        {
            get { return _deletedSchemas; }
        }

        /// <summary>
        /// Find the schema with address i into the list.
        /// </summary>
        /// <param name="id">Unique identifier of that schema</param>
        /// <returns>The Schema object or null if not found.</returns>
        public Schema Find(int id)
        {
            // Linear scan that returns the first match; user-created schemas carry negative ids
            // until SetId is called.
            foreach (Schema schema in this)
            {
                if (schema.Id == id)
                    return schema;
            }

            return null;
        }

        protected override object AddNewCore()
        {
            // UserCreate hands out ids -1, -2, ..., and Math.Abs turns them into a positive suffix
            // for the default name.
            Schema s = Schema.UserCreate();
            s.Name = ZalraNo.AppTextsCalrevel.UNNAMED + Math.Abs(s.Id);
            this.Add(s);
            return s;
        }

        protected override void RemoveItem(int index)
        {
            // Mark and record the item before base.RemoveItem, because this[index] points to
            // another item afterwards.
            Schema.UserDelete(this[index]);
            _deletedSchemas.Add(this[index]);
            base.RemoveItem(index);
        }
    }
}
