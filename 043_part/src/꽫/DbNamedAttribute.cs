/*
 * Base attribute holding a name set once by its constructor; DbTableAttribute and
 * DbColumnAttribute pass their names through it.
 */
using System;

namespace 꽫
{
    public abstract class DbNamedAttribute : Attribute
    {
        private string _name;

        public string Name
        {
            get { return _name; }
            private set { _name = value; }
        }

        public DbNamedAttribute(string name)
        {
            Name = name;
        }
    }
}
