/*
 * A list of constraints that serializes to their states joined by single dots. It parses back by
 * splitting on single dots, where a doubled dot stands for a literal one. merge removes every
 * constraint that matches the incoming one before appending it.
 */
using System;
using System.Collections;
using System.Text;

using com.zenteza.runtime.exception;
using com.zenteza.runtime.query.constraint;
using com.zenteza.runtime.query.result;

namespace com.zenteza.runtime.query.constraint
{
    public class Disjunction : ArrayList
    {
        public Disjunction() {}

        public virtual void merge(Constraint constraint) 
        {
            cull(constraint);
            Add(constraint);
        }

        /// <summary>
        /// Matches are collected first and removed afterwards, since removing during the foreach
        /// would throw.
        /// </summary>
        public virtual void cull(Constraint constraint) 
        {
            IList tmp = new ArrayList();
            foreach (Constraint c in this) 
            {
                if (c.matches(constraint))
                    tmp.Add(c);
            }
            foreach (Constraint t in tmp) 
                Remove(t);
        }

        /// <summary>
        /// Returns true if any member matches c; an empty list returns false.
        /// </summary>
        public virtual bool matches(Constraint c) 
        {
            for (int i = 0, s = Count ; i < s ; i++) 
            {
                if (((Constraint) this[i]).matches(c))
                    return true;
            }
            return false;
        }

        public override String ToString() 
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0, s = Count ; i < s ; i++) 
            {
                if (0 < i)
                    sb.Append(".");
                sb.Append(this[i].ToString());
            }
            return sb.ToString();
        }

        public Disjunction(Constraint constraint) 
        {
            Add(constraint);
        }

        /// <summary>
        /// A null state leaves the list empty. A single '.' ends a piece, '..' adds one '.' to the
        /// current piece, and a dot as the final character is kept. For example, "a..b.c" gives
        /// "a.b" and "c", each parsed by Constraint.newInstance. An empty state gives one empty
        /// piece, for which Constraint.newInstance throws IndexOutOfRangeException.
        /// </summary>
        protected internal Disjunction(String state) 
        {
            if (null == state)
                return;

            ArrayList v = new ArrayList();
            StringBuilder sb = new StringBuilder();
            for (int i = 0 ; i < state.Length ; i++) 
            {
                char c = state[i];
                if (c == '.' && i + 1 < state.Length) 
                {
                    if ((c = state[++i]) != '.') 
                    {
                        v.Add(sb.ToString());
                        sb.Remove(0, sb.ToString().Length);
                    }
                    sb.Append(c);
                }
                else
                    sb.Append(c);
            }
            v.Add(sb.ToString());
            for (int i = 0 ; i < v.Count ; i++)
                Add(Constraint.newInstance((String) v[i]));
        }

        public static Disjunction newInstance(String state) 
        {
            return new Disjunction(state);
        }
    }
}
