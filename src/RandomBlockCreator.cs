using UnityEngine;

/*
 * 랜덤 색상, 모양의 블록을 생성
 */
public class RandomBlockCreator : Singleton<RandomBlockCreator> {

	[SerializeField] GameObjectPooler [] blockPoolers;
	[SerializeField] MeshRenderer floorBlockMeshRenderer;
	[SerializeField] Material pastelBlockMaterial;

	Block currentblock;
	int pastelBlockColorIndex;

	/// <summary>
	/// Four quarter-turns about Z, each chosen with equal chance.
	/// </summary>
	Quaternion [] blockRotation =
	{
		Quaternion.Euler(0,0,0f),
		Quaternion.Euler(0,0,90f),
		Quaternion.Euler(0,0,180f),
		Quaternion.Euler(0,0,270f)
	};
	
	
	protected RandomBlockCreator() {}

	public void Awake() {
		// 블록색상 배열의 시작 인덱스를 무작위로 결정한다.
		pastelBlockColorIndex = Random.Range(0, BlockColor.pastelBlockColor.Length);
	}

	


	// 원기둥 블록색 설정
	public void setFloorBlock() {
		// Set the material first; reading .material afterwards gives this renderer its own copy,
		// so the colour tints only the floor.
		floorBlockMeshRenderer.material = getBlockMaterial();
		floorBlockMeshRenderer.material.color = getBlockColor();
	}

	// 무작위 블록을 생성한다.
	public void getRandomBlock(Vector3 position) {
		// 무작위로 결정한 블록풀러에서 블록을 가져옴
		currentblock = blockPoolers[Random.Range(0, blockPoolers.Length)].getPooledObject().GetComponent<Block>();


		
		// 가져온 블록을 초기화
		currentblock.Position = position;
		currentblock.Rotation = blockRotation[Random.Range(0, blockRotation.Length)];
		currentblock.Material = getBlockMaterial();
		currentblock.Color = getBlockColor();
		currentblock.Active = true;

		// 가져온 블록을 조종할 블록으로 지정한다.
		Singleton<BlockController>.Instance.setBlockToBeControl(currentblock);
	}

	// 블록변경
	public void changeBlock() {
		// Does nothing until getRandomBlock has set a block.
		if(currentblock) {
			// 현재 블록 정보를 백업
			Material material = currentblock.Material;
			Color color = currentblock.Color;
			Vector3 position = currentblock.transform.position;
			
			// 현재 블록 비활성화
			currentblock.Active = false;
			currentblock = null;
			
			// 무작위로 결정한 블록풀러에서 블록을 가져옴
			currentblock = blockPoolers[Random.Range(0, blockPoolers.Length)].getPooledObject().GetComponent<Block>();
			
			// 가져온 블록을 초기화
			currentblock.Position = position;
			// Only shape and rotation are re-rolled; the palette index does not advance.
			currentblock.Rotation = blockRotation[Random.Range(0, blockRotation.Length)];
			currentblock.Material = material;
			currentblock.Color = color;
			
			currentblock.Active = true;
			
			Singleton<ParticleManager>.Instance.playBlockChangeParticle(position, color);
			Singleton<SoundManager>.Instance.play(SoundManager.Sound.BlockChange);
			
			// 가져온 블록을 조종할 블록으로 지정한다.
			Singleton<BlockController>.Instance.setBlockToBeControl(currentblock);
		}
	}
	
	



	Material getBlockMaterial() {
		return pastelBlockMaterial;
	}
	
	
	/// <summary>
	/// Each call moves one step along the palette; with 5 colours, index 7 gives colour 2.
	/// </summary>
	Color getBlockColor() {
		// 블록색상 배열에서 현재 인덱스의 색상을 가져옴, 그리고 시작 인덱스값 증가
		return BlockColor.pastelBlockColor[pastelBlockColorIndex++ % BlockColor.pastelBlockColor.Length];
	}

}
