/*
 * Attribute for classes and structs that records a method name and a service Type, both set at
 * construction and exposed read-only.
 */
using Garledor.Core.Attributes;
using System;

namespace Garledor.Core.Attributes
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct)]
    public class ServiceAttribute : Attribute
    {
        public string Method { get; }
        public Type Service { get; }

        public ServiceAttribute(string method, Type service)
        {
            Method = method;
            Service = service;
        }

    }
}
