/*
 * Holds a request's category, subcategory and a callback taking a success flag and
 * DradevoException, all fixed at construction.
 */
using System;

namespace Welmeza
{
	public class REQUEST_DESC	//요청 설명
	{
		public REQUEST_DESC(int i_category, int i_subCategory, Action<bool, DradevoException> callback)
		{
			this.functionCallback = callback;
			this.category = i_category;
			this.subCategory = i_subCategory;
		}

		public Action<bool, DradevoException> functionCallback	{get; private set;}
		public int category {get; private set;}
		public int subCategory {get; private set;}
	}
}
