using System.Collections.Generic;


/// <summary>
/// A fortune set lists the item ids needed to earn its chipreward.
/// </summary>
public class FortuneSet {
	public FortuneSet() {}
	
	//Example json from server:
	//{
	//	id: 3,
	//	name: 'TestSet 1',
	//	neededfortuneitems: [1, 2],
	//	chipreward: 99999
	//}
	
	public int id;
	public string name;
	public List<int> neededfortuneitems;
	public long chipreward;
}
