/*
 * Plain data classes for an equipment entry with one main value modifier and a list of sub
 * modifiers. The constructor fills both, so a new entry starts with an empty modifier and empty
 * list rather than nulls.
 */
using System;
using System.Collections.Generic;

namespace JsonStructure
{
    public class JValMod
    {
        public int t;
        public int vt;
        public double v;
    }

    public class JEquipment
    {
        public int Type;
        public int ti;
        public int gd;
        public int tbl;
        public JValMod main;
        public List<JValMod> sub;
        public int SetId;

        public JEquipment()
        {
            main = new JValMod();
            sub = new List<JValMod>();
        }
    }
}
