/*
 * An attribute for a constructor or method, allowed once per member and not inherited, whose Scope
 * defaults to Singleton.
 */
using System;

namespace Xinput_Virtual {
    [AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Method, AllowMultiple = false, Inherited = false)]
    public sealed class ResolverMethod : Attribute {

        public Scope Scope { get; private set; }

        public ResolverMethod(Scope scope = Scope.Singleton) {
            Scope = scope;
        }
    }
}
