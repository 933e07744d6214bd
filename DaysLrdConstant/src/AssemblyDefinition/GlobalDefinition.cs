namespace AssemblyDefinition
{
  internal class GlobalDefinition
  {
	private const string	_this_year	= "2016";
	private const string	_build_year		= "2016";
	private const string	_build_month		= "04";
	private const string	_build_day		= "13";
	private const string	_filever_major		= "8";
	private const string	_filever_minor		= "3";
	private const string	_filever_revision	= "0";
	private const string	_filever_build_number	= "320";
	private const string	_prodver_major		= "8";
	private const string	_prodver_minor		= "3";
	private const string	_prodver_revision	= "0";
	private const string	_prodver_build_number	= "320";
	private const string	_product_name		= "EDIUS";
	private const string	str_copyright_year	= "2013-" + _this_year;
	public const string	company_name		= "Northwind Media Ltd.";
	/// <summary>
	/// Joins the four file-version parts with dots in major.minor.revision.build order; each part
	/// is a string, so this is text concatenation, not arithmetic.
	/// </summary>
	public const string	file_version		= _filever_major + "." + _filever_minor + "." + _filever_revision + "." + _filever_build_number;
	public const string file_description		= LocalDefinition.description;
	public const string	product_name		= _product_name;
	public const string	product_version		= _prodver_major + "." + _prodver_minor + "." + _prodver_revision + "." + _prodver_build_number;
	public const string	legal_trademarks	= _product_name + " is a registered trademark of Northwind Media Ltd.";
	public const string	legal_copyright		= "Copyright (C) " + str_copyright_year + " Northwind " + "Media " + "Ltd. All rights reserved.";
  }
}
