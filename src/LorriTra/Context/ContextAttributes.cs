/*
 * Marks members for injection: InjectAttribute names a registration id directly or none;
 * InjectWithAttribute names a member whose string value supplies the id.
 */
using System;

namespace LorriTra.Context
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class InjectWithAttribute : Attribute
    {
        public string propertyId { get; private set; }

        public InjectWithAttribute(string propertyId) {
            this.propertyId = propertyId;
        }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class InjectAttribute : Attribute
    {
        public string id { get; private set; }

        /// <summary>
        /// A null or empty id resolves to the first registration of the member's type.
        /// </summary>
        public InjectAttribute(string id = null)
        {
            this.id = id;
        }
    }
}
