/*
 * Exposes a property that returns a fixed pair of strings.
 */
namespace DevExpress.UserSkins {
	public class ObriNor {
		public ObriNor() {
		}
		public string[] SkinInfo1 {
			get {
				// Each read builds a new array, so callers' changes aren't shared.
				return new string[]{"ObriNor", "obrinor."};
			}
		}
	}
}
