/*
 * Query object that collects parameters in one string-keyed dictionary created at construction;
 * Add(string, object) stores a pair and returns the same instance so calls can be chained, and
 * FormattedParameters hands out that same dictionary unchanged.
 */
using System;
using System.Collections.Generic;
using Garledor.Core.Dependencies;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using Garledor.Core.Models;

namespace Garledor.Core.Models
{
    public class Query : IQuery
    {
        /// <summary>
        /// The property has no setter, but the dictionary itself stays mutable, so anyone holding
        /// it sees later Add calls.
        /// </summary>
        public Dictionary<string, object> Parameters { get; }

        /// <summary>
        /// Returns the very same instance as Parameters, not a formatted copy, so a change made
        /// through either is visible in both.
        /// </summary>
        public Dictionary<string, object> FormattedParameters
        {
            get {
                return Parameters;
            }
        }

        public Query()
        {
            Parameters = new Dictionary<string, object>();
        }

        #region Interface methods
        /// <summary>
        /// Dictionary.Add throws ArgumentException when the name is already present and
        /// ArgumentNullException for a null name; for example Add("a", 1).Add("a", 2) fails on the
        /// second call and leaves the value 1 in place.
        /// </summary>
        public IQuery Add(string property, object value)
        {
            Parameters.Add(property, value);
            return this;
        }

        public IQuery Equal(string property, object value)
        {
            new NotImplementedException();
            return null;
        }

        public IQuery NotEqual(string property, object value)
        {
            new NotImplementedException();
            return null;
        }

        public IQuery GreaterThan(string property, object value)
        {
            new NotImplementedException();
            return null;
        }
        public IQuery GreaterThanOrEqual(string property, object value)
        {
            new NotImplementedException();
            return null;
        }

        public IQuery LowerThan(string property, object value)
        {
            new NotImplementedException();
            return null;
        }

        public IQuery LowerThanOrEqual(string property, object value)
        {
            new NotImplementedException();
            return null;
        }

        public IQuery ContainedIn(string property, object value)
        {
            new NotImplementedException();
            return null;
        }

        public IQuery NotContainedIn(string property, object value)
        {
            new NotImplementedException();
            return null;
        }

        public IQuery Skip(int value)
        {
            new NotImplementedException();
            return null;
        }

        public IQuery Limit(int value)
        {
            new NotImplementedException();
            return null;
        }

        public IQuery OrderBy(string property)
        {
            new NotImplementedException();
            return null;
        }

        public IQuery OrderByDescending(string property)
        {
            new NotImplementedException();
            return null;
        }

        public IQuery Add(IQuery query)
        {
            throw new NotImplementedException();
        }
        #endregion
    }
}
