/*
 * Pairs a feature id with an integer of bit flags. Each Flags constant is a distinct power of two,
 * so they combine with bitwise OR. Constraint subclasses read and change the protected flags field
 * directly.
 */
using System;

using com.zenteza.runtime.query.result;

namespace com.zenteza.runtime.query
{
    public class Feature
    {
        public class Flags
        {
            public const int EXPLICIT = 1;
            public const int NEW = 2;
            public const int INVISIBLE = 4;
            public const int REQUIRED = 8;
            public const int NOT_SERIALIZED = 16;
            public const int PREPRUNED = 1024;
        }

        protected internal String id;
        protected internal int flags;

        public virtual String Id
        {
            get { return id; }
        }

        public Feature(String id) : this(id, 0) {}

        public Feature(String id, int flags)
        {
            this.id = id;
            this.flags = flags;
        }
    }
}
