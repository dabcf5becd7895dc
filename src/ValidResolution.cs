/*
 * Pairs the current stream resolution with allowed ones; the parameterless form starts with an
 * empty list and default Current.
 */
using System.Collections.Generic;

public class ValidResolution{
	public StreamResolutionType Current;
	public List<StreamResolutionType> Valids;
	public ValidResolution(StreamResolutionType current, List<StreamResolutionType> valids){
		this.Current = current;
		this.Valids = valids;
	}
	public ValidResolution(){
		this.Valids = new List<StreamResolutionType>();
	}
}
