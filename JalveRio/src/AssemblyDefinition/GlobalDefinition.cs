using System;

namespace AssemblyDefinition
{
    /// <summary>
    /// Has no access modifier, so the class is internal to its assembly.
    /// </summary>
    class GlobalDefinition
    {
        // Constants about internal use.
        private const string _this_year =                   "2016";             // "YYYY"
        private const string _build_year =                  "2016";             // "YYYY"
        private const string _build_month =                 "04";               // "MM"
        private const string _build_day =                   "13";               // "DD"
        private const string _filever_major =               "8";
        private const string _filever_minor =               "3";
        private const string _filever_revision =            "0";
        private const string _filever_build_number =        "320";
        /// <summary>
        /// Product version parts, separate from the file version ones so the two strings can
        /// differ.
        /// </summary>
        private const string _prodver_major =               "8";
        private const string _prodver_minor =               "3";
        private const string _prodver_revision =            "0";
        private const string _prodver_build_number =        "320";
        private const string _product_name =                "EDIUS";
        private const string str_copyright_year =           "2013-2016";

        // legal company name
        public const String
            company_name =      "Example Media Corp.";
        
        // Internal Version number.
        // x.y.z.w
        public const String
            file_version =      _filever_major + "."
                                + _filever_minor + "."
                                + _filever_revision + "."
                                + _filever_build_number;

        public const String
            product_name =      _product_name;          //product name

        // Product Version
        // x.y.z.w
        public const String
            product_version =
                                _prodver_major + "."
                                + _prodver_minor + "."
                                + _prodver_revision + "."
                                + _prodver_build_number;

        //  trademarks   
        //in these following statments, each sentence is complete and should NOT be further splitted for translation purpose.
        public const String
            legal_trademarks =  "EDIUS is a registered trademark of Example Media Corp.",
            legal_copyright =   "Copyright (C) " + str_copyright_year + " Example Media Corp. All rights reserved.";

        public const String
            file_description =  "Common Control Class";       //describ Assembly Information
    }
}
