/*
 * Declares mall category enums in which BEGIN equals the first category and END is one past the
 * last, so counting from BEGIN to below END visits each category.
 */
using UnityEngine;
using System.Xml.Serialization;
using SimpleJSON;

public enum MILEAGE_MALL_TYPE
{
	MILEAGE_MALL_TYPE_BEGIN									= 0,

	MILEAGE_MALL_TYPE_SKILLCARD								= 0,
		
	MILEAGE_MALL_TYPE_END									= 1,
}

public enum JOY_MALL_TYPE
{
	JOY_MALL_TYPE_BEGIN										= 0,		//	백화점
	
	JOY_MALL_TYPE_NORMAL									= 0,		//	백화점 - 일반
	JOY_MALL_TYPE_VIP										= 1,		//	백화점 - VIP
	JOY_MALL_TYPE_HOTDEAL									= 2,		//	백화점 - 핫딜
	
	JOY_MALL_TYPE_END										= 3,

}
