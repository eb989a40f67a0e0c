/*
 * The abstract base for query constraints: a Feature id and flag bits plus a type code whose first
 * letter selects the concrete subclass. One static factory builds a constraint from a type code,
 * operator and value. Another rebuilds one from a serialized state string, whose leading letter
 * picks the subclass parser. Subclasses override matches, ToString and Value. Equals compares
 * ToString output, so the serialized form decides equality, while matches decides which
 * constraints replace each other in Disjunction and Conjunction.
 */
using System;

using com.zenteza.runtime.exception;
using com.zenteza.runtime.query.constraint;
using com.zenteza.runtime.query.result;

namespace com.zenteza.runtime.query.constraint
{
    public abstract class Constraint : Feature
    {
        /// <summary>
        /// Re-exposes the Feature flag constants under the name Constraint.Flags.
        /// </summary>
        public new class Flags : Feature.Flags {}

        /// <summary>
        /// CREATE = 1|2 = 3; these flags go on every constraint built by the value-based factory.
        /// </summary>
        protected internal const int CREATE = Feature.Flags.EXPLICIT | Feature.Flags.NEW;
        /// <summary>
        /// CLIENT = 1|2|8 = 11, used by the public convenience constructors of the subclasses.
        /// </summary>
        protected internal const int CLIENT = Constraint.Flags.EXPLICIT | Constraint.Flags.NEW | 
            Constraint.Flags.REQUIRED;
        /// <summary>
        /// HIDDEN = 4|16 = 20, which is invisible and not serialized together.
        /// </summary>
        protected internal const int HIDDEN = Constraint.Flags.INVISIBLE | Constraint.Flags.NOT_SERIALIZED;

        protected internal String type;
        protected internal String label;

        /// <summary>
        /// The base getter returns null and the setter ignores its value; subclasses override the
        /// getter.
        /// </summary>
        public virtual Object Value
        {
            get { return null; }
            set {}
        }
        public virtual bool IsMentions
        {
            // Compares exact runtime types, so a subclass of Mentions would report false.
            get { return typeof(Mentions) == GetType(); }
        }
        public bool getIsMentions()
        {
            return IsMentions;
        }

        public abstract String getConstraintSubType();

        /// <summary>
        /// Returns true when any bit of the mask is set; for example, mask 20 against flags 4 gives
        /// true.
        /// </summary>
        public virtual bool getState(int state)
        {
            return 0 != (flags & state);
        }

        public virtual void setState(int state)
        {
            flags |= state;
        }

        public virtual void clearState(int state)
        {
            flags &= ~state;
        }

        public virtual bool IsHidden
        {
            // Returns true if either the INVISIBLE bit or the NOT_SERIALIZED bit is set, not only
            // when both are.
            get { return 0 != (flags & HIDDEN); }
        }

        public virtual void setHidden()
        {
            flags |= HIDDEN;
        }

        /// <summary>
        /// Always sets INVISIBLE. NOT_SERIALIZED is set or cleared to follow the argument, so
        /// setHidden(false) undoes that half of an earlier setHidden().
        /// </summary>
        public virtual void setHidden(bool isNotSerialized)
        {
            flags |= Constraint.Flags.INVISIBLE;
            if (isNotSerialized)
                setNotSerialized();
            else
                clearNotSerialized();
        }

        public virtual bool IsRequired
        {
            get { return 0 != (flags & Constraint.Flags.REQUIRED); }
        }

        public virtual void setRequired()
        {
            flags |= Constraint.Flags.REQUIRED;
        }

        public virtual void clearRequired()
        {
            flags &= ~Constraint.Flags.REQUIRED;
        }

        /// <summary>
        /// Clears both bits that setHidden() sets.
        /// </summary>
        public virtual void clearHidden()
        {
            flags &= ~(Constraint.Flags.INVISIBLE | Constraint.Flags.NOT_SERIALIZED);
        }

        public virtual bool IsPrePruned
        {
            get { return 0 != (flags & Constraint.Flags.PREPRUNED); }
        }

        public virtual void setPrePruned()
        {
            flags |= Constraint.Flags.PREPRUNED;
        }

        public virtual void clearPrePruned()
        {
            flags &= ~Constraint.Flags.PREPRUNED;
        }

        public virtual bool IsExplicit
        {
            get { return 0 != (flags & Constraint.Flags.EXPLICIT); }
        }

        public virtual void setExplicit()
        {
            flags |= Constraint.Flags.EXPLICIT;
        }

        public virtual void clearExplicit()
        {
            flags &= ~Constraint.Flags.EXPLICIT;
        }

        public virtual bool IsNew
        {
            get { return 0 != (flags & Constraint.Flags.NEW); }
        }

        public virtual void setNew()
        {
            flags |= Constraint.Flags.NEW;
        }

        public virtual void clearNew()
        {
            flags &= ~Constraint.Flags.NEW;
        }

        public virtual bool IsNotSerialized
        {
            get { return 0 != (flags & Constraint.Flags.NOT_SERIALIZED); }
        }

        public virtual void setNotSerialized()
        {
            flags |= Constraint.Flags.NOT_SERIALIZED;
        }

        public virtual void clearNotSerialized()
        {
            flags &= ~Constraint.Flags.NOT_SERIALIZED;
        }

        /// <summary>
        /// The base test only checks for the same type code and the same feature id. Subclasses
        /// call this first, then cast c to their own type and compare values.
        /// </summary>
        public virtual bool matches(Constraint c)
        {
            return (type.Equals(c.type) && id.Equals(c.id));
        }

        /// <summary>
        /// Equal means identical ToString output, so flags, escaped id and value all take part.
        /// </summary>
        public override bool Equals(Object o)
        {
            return o != null && ToString().Equals(o.ToString());
        }

        /// <summary>
        /// Strips a leading ':' from the subtype, so ":&lt;=" becomes "&lt;="; an empty subtype is
        /// returned unchanged.
        /// </summary>
        public virtual String getDisplayPrefix()
        {
            String prefix = getConstraintSubType();
            return (("" != prefix) && (prefix[0] == ':')) ? prefix.Substring(1) : prefix;
        }

        public virtual String Type
        {
            get { return type; }
        }

        protected internal Constraint(String type, String id, int flags) : base(id, flags)
        {
            this.type = type;
        }

        public static Constraint newInstance(String type, String op, String feature, Object val) 
        {
            return newInstance(type, op, feature, val, null);
        }

        /// <summary>
        /// Dispatches on the first character of type, so an empty type throws
        /// IndexOutOfRangeException. Every constructed result carries CREATE flags. Cases that
        /// reach a break, and unknown letters, end in the ArgumentError below.
        /// </summary>
        public static Constraint newInstance(String type, String op, String feature, Object val, String label) 
        {
            switch (type[0]) 
            {
                case 'b': 
                    return new Bool(feature, (bool) val, CREATE);

                case 'd': 
                    // A summarized date gives a point DateTime only for type "dt" with min equal
                    // to max. "dt" with differing bounds breaks and throws. Any other 'd' code
                    // becomes a Range that keeps that code as given.
                    if (val is result.Summarized.DateTime) 
                    {
                        result.Summarized.DateTime dt = (result.Summarized.DateTime) val;
                        Calendar min = dt.Min;
                        Calendar max = dt.Max;
                        if (type.Equals("dt")) 
                        {
                            if (min.Equals(max))
                                return new DateTime(feature, min, op, label, CREATE);
                        }
                        else 
                        {
                            return new DateTime.Range(feature, type, min, max, label, CREATE);
                        }
                    }
                    else if (type.Equals("dt")) 
                    {
                        // For "dt", a plain value must be a Calendar, otherwise the cast throws
                        // InvalidCastException.
                        return new DateTime(feature, (Calendar) val, op, label, CREATE);
                    }
                    break;

                case 'e': 
                {
                    String[] vals;
                    // The values come from a summarized text, from a comma split for :in and :nin,
                    // or as the single ToString of val; label is not used for this type.
                    if (val is result.Summarized.Text)
                        vals = ((result.Summarized.Text) val).Strings;
                    else if (op.Equals(":in") || op.Equals(":nin"))
                        vals = Tools.split(val.ToString(), ",");
                    else
                        vals = new String[] { val.ToString() };
                    return new Enumerated(feature, vals, op, CREATE);
                }

                case 'i':
                    // All arguments are ignored for this type.
                    return new Mentions();

                case 'n': 
                    // Mirrors the date case: Float or Int summaries give a point for "n" only when
                    // min equals max, and a Range for any other 'n' code. Plain double or int
                    // values are accepted only for "n", and anything else there throws a bad-value
                    // ArgumentError.
                    if (val is result.Summarized.Float) 
                    {
                        result.Summarized.Float f = (result.Summarized.Float) val;
                        double min = f.Min;
                        double max = f.Max;
                        if (type.Equals("n")) 
                        {
                            if (min == max) 
                                return new Numeric(feature, min, op, label, CREATE);
                        }
                        else 
                        {
                            return new Numeric.Range(feature, type, min, max, label, CREATE);
                        }
                    }
                    else if (val is result.Summarized.Int) 
                    {
                        result.Summarized.Int i = (result.Summarized.Int) val;
                        int min = i.Min;
                        int max = i.Max;
                        if (type.Equals("n")) 
                        {
                            if (min.Equals(max))
                                return new Numeric(feature, min, op, label, CREATE);
                        }
                        else 
                        {
                            return new Numeric.Range(feature, type, min, max, label, CREATE);
                        }
                    }
                    else if (type.Equals("n")) 
                    {
                        if (val is double)
                            return new Numeric(feature, (double) val, op, label, CREATE);
                        if (val is int)
                            return new Numeric(feature, (int) val, op, label, CREATE);
                        throw new ArgumentError(type + ": bad value " + val);
                    }
                    break;

                case 's':
                    return new Text(feature, val.ToString(), op, CREATE);

                case 't':
                    // val must be a result.Taxonomy, otherwise the cast throws; its Components go
                    // to the constructor.
                    return new Taxonomy(feature, ((result.Taxonomy) val).Components, op, CREATE);

                case 'x':
                case 'y':
                    // Both 'x' and 'y' build a Null that keeps the full type code.
                    return new Null(type, feature, CREATE);

                default:
                    break;
            }
            throw new ArgumentError(type + ": bad constraint type for value " + val);
        }

        /// <summary>
        /// Picks the parser from the first character of the state, which begins with the type code.
        /// Bool, DateTime, Enumerated and Example then check the full prefix themselves; 'q' leads
        /// to Example, whose code is "qbe". An empty state throws IndexOutOfRangeException.
        /// </summary>
        public static Constraint newInstance(String state) 
        {
            switch (state[0]) 
            {
                case 'b':
                    return Bool.newInstance(state);

                case 'd':
                    return DateTime.newInstance(state);

                case 'e':
                    return Enumerated.newInstance(state);

                case 'i':
                    return Mentions.newInstance(state);

                case 'n':
                    return Numeric.newInstance(state);

                case 'q': 
                    return Example.newInstance(state);

                case 's':
                    return Text.newInstance(state);

                case 't': 
                    return Taxonomy.newInstance(state);

                case 'w': 
                    return Within.newInstance(state);

                case 'x':
                case 'y':                    
                    return Null.newInstance(state);

                default:
                    break;
            }
            throw new ArgumentError(state + ": bad constraint state");
        }

        public virtual String ConstraintLabel
        {
            get { return label; }
        }

        /// <summary>
        /// Range codes are the 'd' codes other than "dt" and the 'n' codes other than "n". For
        /// example, "dt3" is a range and "n" is not; an empty string throws.
        /// </summary>
        public static bool isRangeConstraintType(String type) 
        {
            switch (type[0]) 
            {
                case 'd':
                    return (!type.Equals("dt"));

                case 'n':
                    return (!type.Equals("n"));

                default:
                    return false;
            }
        }

        protected internal static bool booleanValue(String s)
        {
            return Tools.isTrue(s);
        }

        /// <summary>
        /// Only FormatException is wrapped in ArgumentError, with the original kept as cause; null
        /// input and overflow escape as the framework's own exceptions.
        /// </summary>
        protected internal static double doubleValue(String s)
        {
            try 
            {
                return Double.Parse(s);
            }
            catch (FormatException e) 
            {
                throw new ArgumentError(s + ": cannot convert to double: " + e.Message, e);
            }
        }

        /// <summary>
        /// Same wrapping as doubleValue. Text outside the Int32 range raises OverflowException,
        /// which is not wrapped.
        /// </summary>
        protected internal static int intValue(String s)
        {
            try 
            {
                return Int32.Parse(s);
            }
            catch (FormatException e) 
            {
                throw new ArgumentError(s + ": cannot convert to int: " + e.Message, e);
            }
        }
    }
}
