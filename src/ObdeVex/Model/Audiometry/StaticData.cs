/*
 * Holds shared constants: two fixed test identifiers, product-type codes, the audiogram frequency
 * list and name lists for phones and product types.
 */
using System;
using System.Collections.Generic;
using static ObdeVex.Model.Audiometry.StaticData;

namespace ObdeVex.Model.Audiometry
{
    public static class StaticData
    {
        public static Guid TEST_270_ID = new Guid("A0ADE3DC-CFEF-4439-BA76-8B6B5F006B3D");

        public static Guid TEST_ID = new Guid("632C184B-6BFC-415B-B1FD-C3EE74AEBC38");

        public readonly static byte PRODUCT_TYPE_OTOSURE = 3;

        public readonly static byte PRODUCT_TYPE_PC850 = 132;

        public static uint[] AUDIOGRAM_FREQUENCIES = new uint[] { 125, 250, 500, 750, 1000, 1500, 2000, 3000, 4000, 6000, 8000 };

        public readonly static string[] Phones_type_names = new string[] { "TDH49", "TDH39", "IP30", "E-5A", "2nd49", "DD45" };
        public readonly static string[] Product_type_names = new string[] { "262", "850", "260", "USB", "260-E", "270+", "SD270" };

        /// <summary>
        /// Keys 0 to 6 follow the order of Product_type_names, so key 5 and Product_type_names[5]
        /// both give 270+. Key 132 equals PRODUCT_TYPE_PC850, and PRODUCT_TYPE_OTOSURE, which is 3,
        /// maps to USB.
        /// </summary>
        public static IDictionary<byte, string> ProductTypeToName { get; } = new Dictionary<byte, string>
        {
            { 0, "262" },
            { 1, "850" },
            { 2, "260" },
            { 3, "USB" },
            { 4, "260-E" },
            { 5, "270+" },
            { 6, "SD270" },
            { 132, "PC850" }
        };
    }
}
