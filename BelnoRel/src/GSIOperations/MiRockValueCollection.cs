/*
 * Holds a read-only library of named rock entries and turns it into display strings. Each entry
 * has a rock type, a texture and two integer pairs. Both filter methods walk the same static
 * library with the same type and texture test, sort the matches by name, then format each entry.
 * The mi method shows the first pair and the rock method the second. Because filtering and sorting
 * match, the two arrays line up index for index for the same arguments.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GSIOperations
{
    /// <summary>
    /// A collection of geological materials and their Hoek Brown and rock values
    /// </summary>
    public class MiRockValueCollection
    {
        /// <summary>
        /// A null argument means no filter on that field, so a call with no arguments returns one
        /// string per library entry; a filter that matches nothing returns an empty array. The
        /// result is a string[] typed as Array.
        /// </summary>
        public static Array GetMiDisplayFiltered(eMiRockType? type = null, eMiTexture? texture = null)
        {
            List<MiRockValueLibraryTemplate> list = new List<MiRockValueLibraryTemplate>();

            foreach (MiRockValueLibraryTemplate template in miValueLibrary)
            {
                // rocktype.Equals(type) boxes the nullable argument: with a value it compares enum
                // values, and with null it is false, so the type == null branch is what lets a
                // null filter pass every entry. Example: type Igneous with texture null keeps
                // Granite and Basalt but drops Marble.
                if ((template.rocktype.Equals(type) || type == null) && (template.texture.Equals(texture) || texture == null))
                {
                    list.Add(template);
                }
            }
            // Sort by Name
            list = list.OrderBy(o => o.name).ToList();
            // The list is already ordered by name, and OrderBy is a stable sort, so entries with
            // equal names keep their library order; this keeps the array aligned with the one from
            // GetRockDisplayFiltered.
            List<string> miList = new List<string>();
            // Extract just mi for filtered array
            foreach (MiRockValueLibraryTemplate template in list)
            {
                miList.Add(template.GetMiString());
            }
            // ToArray copies the strings into a new array, so callers can change it without
            // touching the library.
            Array array = miList.ToArray();
            return array;
        }


        /// <summary>
        /// Mirrors GetMiDisplayFiltered step for step, with the same null meaning and ordering, and
        /// differs only in calling GetRockString, so index i in both arrays names the same entry.
        /// </summary>
        public static Array GetRockDisplayFiltered(eMiRockType? type = null, eMiTexture? texture = null)
        {
            List<MiRockValueLibraryTemplate> list = new List<MiRockValueLibraryTemplate>();

            foreach (MiRockValueLibraryTemplate template in miValueLibrary)
            {
                // Same test as in GetMiDisplayFiltered; both must change together or the two
                // arrays stop lining up.
                if ((template.rocktype.Equals(type) || type == null) && (template.texture.Equals(texture) || texture == null))
                {
                    list.Add(template);
                }
            }

            // Sort by Name
            list = list.OrderBy(o => o.name).ToList();
            List<string> rockList = new List<string>();
            // Extract just rock for filtered array
            foreach (MiRockValueLibraryTemplate template in list)
            {
                // Each string carries the second value pair instead of the first.
                rockList.Add(template.GetRockString());
            }
            Array array = rockList.ToArray();
            return array;
        }

        /// <summary>
        /// Create a class for the Template with public properties
        /// </summary>
        public class MiRockValueLibraryTemplate
        {
            /// <summary>
            /// Shown padded to 22 characters and used as the sort key in both filter methods.
            /// </summary>
            public string name { get; set; }
            /// <summary>
            /// Matched against the type filter; with no filter every value passes.
            /// </summary>
            public eMiRockType rocktype { get; set; }
            public eMiTexture texture { get; set; }
            /// <summary>
            /// val1 and val2 form the pair shown by GetMiString as val1±val2, for example 32±3 for
            /// Granite.
            /// </summary>
            public int val1 { get; set; }
            public int val2 { get; set; }
            /// <summary>
            /// val3 and val4 form the pair shown by GetRockString, for example 425±125 for Granite;
            /// a zero val4 still prints as ±0.
            /// </summary>
            public int val3 { get; set; }
            public int val4 { get; set; }

            /// <summary>
            /// Copies each argument into its property with no checks, so any int, including zero or
            /// a negative, is stored as given.
            /// </summary>
            public MiRockValueLibraryTemplate(string _name, eMiRockType _rocktype, eMiTexture _texture, int _val1, int _val2, int _val3, int _val4)
            {
                name = _name;
                rocktype = _rocktype;
                texture = _texture;
                val1 = _val1;
                val2 = _val2;
                val3 = _val3;
                val4 = _val4;
            }

            /// <summary>
            /// Extract Mi Value Dropdown formatted string
            /// </summary>
            /// <returns></returns>
            public string GetMiString()
            {
                // Left-aligns the name in 22 columns, the first value in 4 and the second in 3, so
                // rows line up in a fixed-width font. Example: Granite gives the name plus 15
                // spaces, then 32 plus 2 spaces, then ±3 plus 2 spaces. A name longer than 22
                // characters is not cut, which shifts the columns for that row.
                string return_string =
                String.Format("{0,-22}", name) +

                String.Format("{0,-4}", val1.ToString()) + "±" +
                String.Format("{0,-3}", val2.ToString());

                return return_string;

            }

            /// <summary>
            /// Extract Rock Modulus Dropdown Formatted string
            /// </summary>
            /// <returns></returns>
            public string GetRockString()
            {
                // Same layout as GetMiString with the second pair: Granite gives the padded name,
                // then 425 and one space, then ±125. A four-digit value such as 1000 for Chalk
                // fills its 4-column field, leaving no gap before ±.
                string return_string =
                String.Format("{0,-22}", name) +

                String.Format("{0,-4}", val3.ToString()) + "±" +
                String.Format("{0,-3}", val4.ToString());

                return return_string;

            }
        }

        /// <summary>
        /// enum for Rock Types
        /// </summary>
        public enum eMiRockType
        {
            /// <summary>
            /// Used as the rocktype filter; the library holds entries of all three values.
            /// </summary>
            Sedimentary,
            Igneous,
            Metamorphic,
        }

        /// <summary>
        /// enum for Rock Textures
        /// </summary>
        public enum eMiTexture
        {
            /// <summary>
            /// Used as the texture filter; every type and texture pair has at least one library
            /// entry, so no filter combination yields an empty array.
            /// </summary>
            Coarse,
            Medium,
            Fine,
            VeryFine,
        }

        /// <summary>
        /// Library of rock materials with their mi values and modulus ratios
        /// </summary>
        public static IReadOnlyList<MiRockValueLibraryTemplate> miValueLibrary =
        new List<MiRockValueLibraryTemplate>()
        {

        new MiRockValueLibraryTemplate("Conglomerates",          eMiRockType.Sedimentary,  eMiTexture.Coarse,       21, 3, 350,  50),
        new MiRockValueLibraryTemplate("Conglomerates",          eMiRockType.Sedimentary,  eMiTexture.Coarse,       21, 3, 350,  50),
        new MiRockValueLibraryTemplate("Breccias",               eMiRockType.Sedimentary,  eMiTexture.Coarse,       19, 5, 290,  60),
        new MiRockValueLibraryTemplate("Crystalline_Limestone",  eMiRockType.Sedimentary,  eMiTexture.Coarse,       12, 3, 500, 100),
        new MiRockValueLibraryTemplate("Marble",                 eMiRockType.Metamorphic,  eMiTexture.Coarse,        9, 3, 850, 150),
        new MiRockValueLibraryTemplate("Migmatite",              eMiRockType.Metamorphic,  eMiTexture.Coarse,       29, 3, 375, 25),
        new MiRockValueLibraryTemplate("Gneiss",                 eMiRockType.Metamorphic,  eMiTexture.Coarse,       28, 5, 525, 225),
        new MiRockValueLibraryTemplate("Granite",                eMiRockType.Igneous,      eMiTexture.Coarse,       32, 3, 425, 125),
        new MiRockValueLibraryTemplate("Granodiorite",           eMiRockType.Igneous,      eMiTexture.Medium,       29, 3, 425,  25),
        new MiRockValueLibraryTemplate("Gabbro",                 eMiRockType.Igneous,      eMiTexture.Coarse,       27, 3, 425,  50),
        new MiRockValueLibraryTemplate("Norite",                 eMiRockType.Igneous,      eMiTexture.Medium,       20, 5, 375,  25),
        new MiRockValueLibraryTemplate("Porhyries",              eMiRockType.Igneous,      eMiTexture.Medium,       20, 5, 400, 0),
        new MiRockValueLibraryTemplate("Agglomerate",            eMiRockType.Igneous,      eMiTexture.Coarse,       19, 3, 500, 100),
        new MiRockValueLibraryTemplate("Sandstones",             eMiRockType.Sedimentary,  eMiTexture.Medium,       17, 4, 275,  75),
        new MiRockValueLibraryTemplate("Sparitic_Limestones",    eMiRockType.Sedimentary,  eMiTexture.Medium,       10, 2, 700, 100),
        new MiRockValueLibraryTemplate("Gypsum",                 eMiRockType.Sedimentary,  eMiTexture.Medium,       8, 2, 350, 0),
        new MiRockValueLibraryTemplate("Hornfels",               eMiRockType.Metamorphic,  eMiTexture.Medium,       19, 4, 550, 150),
        new MiRockValueLibraryTemplate("Metasandstone",          eMiRockType.Metamorphic,  eMiTexture.Medium,       19, 3, 250,  50),
        new MiRockValueLibraryTemplate("Amphibolites",           eMiRockType.Metamorphic,  eMiTexture.Medium,       26, 6, 450,  50),
        new MiRockValueLibraryTemplate("Schists",                eMiRockType.Metamorphic,  eMiTexture.Medium,       12, 3, 675, 425),
        new MiRockValueLibraryTemplate("Diorite",                eMiRockType.Igneous,      eMiTexture.Medium,       25, 5, 325,  25),
        new MiRockValueLibraryTemplate("Dolerite",               eMiRockType.Igneous,      eMiTexture.Medium,       16, 5, 350,  50),
        new MiRockValueLibraryTemplate("Rhyolite",               eMiRockType.Igneous,      eMiTexture.Medium,       25, 5, 400, 100),
        new MiRockValueLibraryTemplate("Andesite",               eMiRockType.Igneous,      eMiTexture.Medium,       25, 5, 400, 100),
        new MiRockValueLibraryTemplate("Breccia",                eMiRockType.Igneous,      eMiTexture.Medium,       19, 5, 500, 0),
        new MiRockValueLibraryTemplate("Siltstones",             eMiRockType.Sedimentary,  eMiTexture.Fine,         7,  2, 375,  25),
        new MiRockValueLibraryTemplate("Greywackes",             eMiRockType.Sedimentary,  eMiTexture.Fine,         18, 3, 350,  0),
        new MiRockValueLibraryTemplate("Micritic_Limestones",    eMiRockType.Sedimentary,  eMiTexture.Fine,         9,  2, 900, 100),
        new MiRockValueLibraryTemplate("Anhydrite",              eMiRockType.Sedimentary,  eMiTexture.Fine,         12, 2, 350,  0),
        new MiRockValueLibraryTemplate("Quartzites",             eMiRockType.Metamorphic,  eMiTexture.Fine,         20, 3, 375,  75),
        new MiRockValueLibraryTemplate("Phyllites",              eMiRockType.Metamorphic,  eMiTexture.Fine,         7,  3, 550, 250),
        new MiRockValueLibraryTemplate("Diabase",                eMiRockType.Igneous,      eMiTexture.Fine,         15, 5, 325,  25),
        new MiRockValueLibraryTemplate("Dacite",                 eMiRockType.Igneous,      eMiTexture.Fine,         25, 3, 400,  50),
        new MiRockValueLibraryTemplate("Basalt",                 eMiRockType.Igneous,      eMiTexture.Fine,         25, 5, 350, 100),
        new MiRockValueLibraryTemplate("Tuff",                   eMiRockType.Igneous,      eMiTexture.Fine,         13, 5, 300, 100),
        new MiRockValueLibraryTemplate("Claystones",             eMiRockType.Sedimentary,  eMiTexture.VeryFine,      4,  2, 250,  50),
        new MiRockValueLibraryTemplate("Shales",                 eMiRockType.Sedimentary,  eMiTexture.VeryFine,      6,  2, 200,  50),
        new MiRockValueLibraryTemplate("Marls",                  eMiRockType.Sedimentary,  eMiTexture.VeryFine,      7,  2, 175,  25),
        new MiRockValueLibraryTemplate("Dolomites",              eMiRockType.Sedimentary,  eMiTexture.VeryFine,      9,  3, 425,  75),
        new MiRockValueLibraryTemplate("Chalk",                  eMiRockType.Sedimentary,  eMiTexture.VeryFine,      7,  2, 1000, 0),
        new MiRockValueLibraryTemplate("Slates",                 eMiRockType.Metamorphic,  eMiTexture.VeryFine,      7,  4, 500, 100),
        new MiRockValueLibraryTemplate("Peridotite",             eMiRockType.Igneous,      eMiTexture.VeryFine,      25, 5, 275,  25)

        }.AsReadOnly();

    }
}
