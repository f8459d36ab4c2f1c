/*
 * Holds a name and a public list of categories, which both constructors start empty; without a
 * name argument the name stays null.
 */
using System.Collections.Generic;

namespace ShadowStream.Obejeckte
{
    public class ObjListBP
    {
        public List<Catagory> SharedRefs;
        private string _name;

        public ObjListBP(string name)
        {
            _name = name;
            SharedRefs = new List<Catagory>();
        }

        public ObjListBP()
        {
            SharedRefs = new List<Catagory>();
        }
    }
}
