/*
 * Method attribute, allowed several times per method, storing the single string passed to its
 * constructor in rType.
 */
using System;

namespace CyneVik.Utils.Attributes
{
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public class ListenAttribute : Attribute
    {
        public string rType;

        public ListenAttribute(string rType)
        {
            this.rType = rType;
        }
    }
}
