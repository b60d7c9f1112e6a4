/*
 * Holds one shared instance of any class with a parameterless constructor, created by the static
 * constructor before the type is first used.
 */
namespace ZenvaVio
{
    using System;
    
    public class Singleton<T> where T: class, new()
    {
        static public T instance
        {
            get;
            private set;
        }
        
        public Singleton()
        {
        }
        
        static Singleton()
        {
            instance = Activator.CreateInstance<T>();
        }
    }
}
