namespace AssemblyDefinition {
    class LocalDefinition {
        public const string copyright_year      = "2013";
        public const string description         = "LrdCore for DotNet";
        public LocalDefinition() {
        }
    }

    class GlobalDefinition {
        private const string _this_year         = "2016";
        private const string _build_year        = "2016";
        private const string _build_month       = "04";
        private const string _build_day         = "13";

        private const string _filever_major     = "8";
        private const string _filever_minor     = "3";
        private const string _filever_revision  = "0";
        private const string _filever_build_number  = "320";

        private const string _prodver_major     = "8";
        private const string _prodver_minor     = "3";
        private const string _prodver_revision  = "0";
        private const string _prodver_build_number  = "320";

        private const string _product_name = "EDIUS";

        private const string str_copyright_year = LocalDefinition.copyright_year == _this_year ? _this_year : LocalDefinition.copyright_year + "-" + _this_year;

        public const string company_name        = "Example Media Corp.";
        /// <summary>
        /// Joins the four _filever parts as major.minor.revision.build; product_version below
        /// applies the same pattern to the _prodver parts.
        /// </summary>
        public const string file_version        = _filever_major + "." + _filever_minor + "." + _filever_revision + "." + _filever_build_number;
        public const string product_name        = _product_name;
        public const string product_version     = _prodver_major + "." + _prodver_minor + "." + _prodver_revision + "." + _prodver_build_number;
        public const string legal_trademarks    = "EDIUS is a registered trademark of Example Media Corp.";
        public const string legal_copyright     = "Copyright (C) " + str_copyright_year + " Example Media Corp. All rights reserved.";
        public const string file_description    = LocalDefinition.description;

        public GlobalDefinition() {
           
        }
    }
}
