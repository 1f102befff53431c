/*
 * Compares dotted version strings by turning each into one integer; compare returns true unless
 * the first is lower, so equal versions give true.
 */
using UnityEngine;

public class VersionCompareUtil {
	
	// 判断大小 compared < comparer 则返回 false 反正 true
	public static bool compare(string compared, string comparer){
		bool result = true;
		
		int _a = getIntFromVerison(compared);
		int _b = getIntFromVerison(comparer);
		if(_a < _b){
			result = false;
		}
		return result;
	}
	
	public static int getIntFromVerison(string value){
		if(string.IsNullOrEmpty(value)){
			return 0;
		}
		int result = 0;
		string[] _arr = value.Split(new char[]{'.'});
		for(int i = 0, _len = _arr.Length; i < _len; i++){
			int _temp = 0;
			if(i == 0){
				_temp = 1000000;
			}else if(i == 1){
				_temp = 10000;
			}else if(i == 2){
				_temp = 100;
			}else if(i == 3){
				_temp = 1;
			}
			result += System.Convert.ToInt32(_arr[i]) * _temp;
		}
		return result;
	}
}
