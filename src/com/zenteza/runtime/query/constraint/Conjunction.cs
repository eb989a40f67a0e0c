/*
 * An ordered list of Disjunction objects, each of which is itself a list of constraints. It is
 * parsed from and written to a form with one c<index>=<encoded disjunction> part per entry. The
 * merge and cull methods use each constraint's matches to remove existing constraints that match
 * incoming ones, then append the new disjunction.
 */
using System;
using System.Collections;
using System.Text;

using com.zenteza.runtime.exception;
using com.zenteza.runtime.query.constraint;

namespace com.zenteza.runtime.query.constraint
{
    public class Conjunction : ArrayList
    {
        public Conjunction() {}

        /// <summary>
        /// A null state leaves the list empty. The state is split on "&amp;c": the first piece is
        /// used whole, and each later piece loses everything up to and including its first '='. For
        /// example, "A&amp;c1=B" yields disjunctions parsed from "A" and "B".
        /// </summary>
        public Conjunction(String state)
        {
            if (null == state)
                return;
            String[] splt = Tools.split(state, "&c");
            for (int i = 0 ; i < splt.Length ; i++) {
                String substate = 0 < i ? splt[i].Substring(splt[i].IndexOf('=') + 1) : splt[i];
                Add(Disjunction.newInstance(substate));
            }
        }

        public virtual Disjunction Set(int index, String state)
        {
            // Growing the list with SupportClass.SetSize lets callers set an index past the
            // current end; whatever was at the index before is returned.
            if (Count <= index)
                SupportClass.SetSize(this, index + 1);
            Object old = this[index];
            this[index] = new Disjunction(state);
            return (Disjunction) old;
        }

        public override String ToString() 
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0, s = Count ; i < s ; i++) 
            {
                // Each disjunction's string goes through Tools.urlEncode, giving &c0=...&c1=...;
                // the leading '&' is then dropped, so the result starts with c0=.
                sb.Append("&c" + i + "=" + Tools.urlEncode(this[i].ToString()));
            }
            if (0 < sb.Length && sb[0] == '&') 
            {
                sb.Remove(0, 1);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Every constraint in every disjunction that matches outc is replaced by the same inc
        /// instance. Indexed loops are used because a foreach variable cannot be assigned.
        /// </summary>
        public virtual void swap(Constraint outc, Constraint inc)
        {
            for (int i = 0, s = Count ; i < s ; i++) 
            {
                Disjunction d = (Disjunction) this[i];
                for (int j = 0, n = d.Count ; j < n ; j++) 
                {
                    Constraint c = (Constraint) d[j];
                    if (c.matches(outc))
                        d[j] = inc;
                }
            }
        }

        /// <summary>
        /// Constraints are paired by position. inC needs at least as many disjunctions as outC, and
        /// each paired inner list at least as many constraints, or the ArrayList indexer throws.
        /// </summary>
        public void swap(Conjunction outC, Conjunction inC)
        {
            for (int i = 0 ; i < outC.Count ; i++) 
            {
                Disjunction outD = (Disjunction) outC[i];
                Disjunction inD = (Disjunction) inC[i];
                for (int j = 0 ; j < outD.Count ; j++) 
                    swap((Constraint) outD[j], (Constraint) inD[j]);
            }
        }

        /// <summary>
        /// Empty disjunctions are ignored. Otherwise every existing constraint that matches one of
        /// the new constraints is culled first, so the appended disjunction takes their place.
        /// </summary>
        public virtual void merge(Disjunction disjunction) 
        {
            if (0 == disjunction.Count)
                return;
            cull(disjunction);
            Add(disjunction);
        }

        public void merge(Conjunction conjunction) 
        {
            if (0 == conjunction.Count)
                return;
            for (int i = 0 ; i < conjunction.Count ; i++) 
                merge((Disjunction) conjunction[i]);
        }

        public virtual void cull(Disjunction disjunction) 
        {
            if (0 == disjunction.Count)
                return;
            // Culled constraints and emptied disjunctions are collected and removed only after
            // each loop, because changing an ArrayList while a foreach walks it throws; a
            // disjunction left empty is dropped entirely.
            IList emptied = new ArrayList();
            IList culled;
            foreach (Disjunction d in this) 
            {
                culled = new ArrayList();
                foreach (Constraint c in d) 
                {
                    foreach (Constraint c1 in disjunction) 
                    {
                        if (c.matches(c1))
                            culled.Add(c);
                    }
                }
                foreach (Constraint c in culled) 
                    d.Remove(c);
                if (0 == d.Count)
                    emptied.Add(d);
            }
            foreach (Disjunction d in emptied) 
                Remove(d);
        }

        public void cull(Conjunction conjunction) 
        {
            if (0 == conjunction.Count)
                return;
            for (int i = 0 ; i < conjunction.Count ; i++) 
                cull((Disjunction) conjunction[i]);
        }

        /// <summary>
        /// Returns true when any constraint in any disjunction matches c; an empty conjunction
        /// returns false.
        /// </summary>
        public virtual bool matches(Constraint c) 
        {
            for (int i = 0, s = Count ; i < s ; i++) 
            {
                Disjunction d = (Disjunction) this[i];
                if (d.matches(c))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Disjunction.Contains relies on Equals, which Constraint defines as identical ToString
        /// output. This therefore finds an identically serialized constraint, not merely a matching
        /// one.
        /// </summary>
        public virtual bool contains(Constraint constraint) 
        {
            for (int i = 0, s = Count ; i < s ; i++) 
            {
                Disjunction d = (Disjunction) this[i];
                if (d.Contains(constraint))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Neither Disjunction nor ArrayList overrides Equals, so this is a reference-identity
        /// test.
        /// </summary>
        public virtual bool contains(Disjunction disjunction) 
        {
            for (int i = 0, s = Count ; i < s ; i++) 
            {
                if (this[i].Equals(disjunction))
                    return true;
            }
            return false;
        }
    }
}
