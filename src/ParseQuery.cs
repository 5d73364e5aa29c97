/*
 * Turns a query description into a Hashtable of request keys: limit, order and count are added
 * only when set, and each constraint from AddConstraint goes into a "where" table keyed by field
 * name. GenerateHash builds a new table on every call, so constraints added after one call appear
 * in the next. QueryResponse is the shape of a result, with the record list and an optional total
 * count.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class QueryResponse : ParseResponse
{
    /// <summary>
    /// Filled only when the query asks for a count.
    /// </summary>
    public long count = 0;
    /// <summary>
    /// Starts null, so code reading it before a response sets it gets null rather than an empty
    /// list.
    /// </summary>
    public ArrayList results = null;
}

public class ParseQueryConstraint
{
    public string variable;
    public ParseQueryComparison comparison;
    /// <summary>
    /// Kept as object and copied into the hash unchanged.
    /// </summary>
    public object value;
}

public class ParseQuery
{
    public bool count = false;
    public List<ParseQueryConstraint> constraints = new List<ParseQueryConstraint>();
    public string order = string.Empty;
    /// <summary>
    /// Negative means no limit is sent, so the backend default applies.
    /// </summary>
    public int limit = -1;

    /// <summary>
    /// Constraints are kept in call order, and duplicates are allowed here; GenerateHash later
    /// resolves duplicates by field name.
    /// </summary>
    public void AddConstraint(string variable, ParseQueryComparison comparison, object value)
    {
        ParseQueryConstraint constraint = new ParseQueryConstraint();
        constraint.variable = variable;
        constraint.comparison = comparison;
        constraint.value = value;
        constraints.Add(constraint);
    }

    public Hashtable GenerateHash()
    {
        Hashtable hash = new Hashtable();

		// Zero is still sent; only a negative value is left out.
		if( limit >= 0)
        	hash["limit"] = limit;

		// A leading minus, as in "-createdAt", reverses the sort, which the login steps use for
		// newest first.
		if(!string.IsNullOrEmpty(order))		
        	hash["order"] = order;
        
		if( count == true )
        {
            // Requests a total count alongside the results.
            hash["count"] = 1;
        }
		
        // With no constraints the hash has no "where" key at all, so every record matches.
        if (constraints.Count > 0)
        {
            Hashtable where = new Hashtable();
            // The table is stored before it is filled; filling it afterwards still shows in hash
            // because both refer to the same object.
            hash["where"] = where;

            foreach (ParseQueryConstraint constraint in constraints)
            {
                string parseComparison = string.Empty;
                switch (constraint.comparison)
                {
                    case ParseQueryComparison.Equal:
                        // Equality is written as a plain value, e.g. {"targetId": "DALVERO"}, not as
                        // an operator object.
                        parseComparison = string.Empty;
                        break;
                    case ParseQueryComparison.NotEqual:
                        parseComparison = "$ne";
                        break;
                    case ParseQueryComparison.LessThan:
                        parseComparison = "$lt";
                        break;
                    case ParseQueryComparison.LessThanOrEqual:
                        parseComparison = "$lte";
                        break;
                    case ParseQueryComparison.GreaterThan:
                        parseComparison = "$gt";
                        break;
                    case ParseQueryComparison.GreaterThanOrEqual:
                        parseComparison = "$gte";
                        break;
                    case ParseQueryComparison.In:
                        parseComparison = "$in";
                        break;
                    case ParseQueryComparison.NotIn:
                        parseComparison = "$nin";
                        break;
                    case ParseQueryComparison.Exists:
                        parseComparison = "$exists";
                        break;
                }

                // Any comparison missing from the switch also falls through to plain equality.
                if (string.IsNullOrEmpty(parseComparison))
                    where[constraint.variable] = constraint.value;
                else
                {
                    Hashtable comp = new Hashtable();
                    where[constraint.variable] = comp;
                    comp[parseComparison] = constraint.value;
                }
            }
        }
        return hash;
    }
}
