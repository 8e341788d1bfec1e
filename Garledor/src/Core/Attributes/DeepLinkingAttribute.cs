/*
 * Class attribute, at most one per class, that records the model Type given to its constructor and
 * exposes it read-only as Model.
 */
using System;

namespace Garledor.Core.Attributes
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class DeepLinkingAttribute : Attribute
    {
        #region Properties
        public Type Model { get; }
        #endregion Properties


        #region Constructor

        public DeepLinkingAttribute(Type model)
        {
            Model = model;
        }
        #endregion Constructor
    }
}
