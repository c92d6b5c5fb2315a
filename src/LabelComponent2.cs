/*
 * Draws a floating label of health pips and upgrade icons for an entity as one procedurally built
 * quad mesh on a separate scene-root object. Awake builds that mesh once: 52 vertices laid out as
 * two rows of five pip quads followed by three upgrade icon quads, with atlas UVs computed on
 * first use and cached in statics shared by every instance. Start and OnUpgrade restyle the quads
 * only by rewriting their UVs from HealthFacet values and the upgrade flags, while SetMaxHealth
 * moves the icon vertices when the pip row count changes. Update reprojects the label from the
 * main camera into the UI camera each frame, and the enable, disable and destroy callbacks carry
 * this component's state over to the label object.
 */
using UnityEngine;

public class LabelComponent2 : BaseBehaviour<BaseEntity>
{
	/// <summary>
	/// Each value picks one of the cached four-corner UV sets that SetHealthPipVisible copies onto
	/// a pip quad; Invisible maps to a 1x1 pixel region rather than removing geometry.
	/// </summary>
	protected enum HealthPipVisibility
	{
		Green = 0,
		Gray = 1,
		BuffedGreen = 2,
		BuffedGray = 3,
		Invisible = 4,
	}


    #region Private Member
    private const float m_unitLabelScaleForPads = 0.1f;
    private const float m_unitLabelScaleForPhones = 0.14f;
    private const float m_healthPipScale = 1f;
    private const float m_healthPipColumnSpace = 1f;
    private const float m_healthPipRowSpace = 1.2f;
    /// <summary>
    /// Pips own vertices 0 to 39 (two rows of five quads) and upgrade icons start at vertex 40;
    /// SetHealthPipVisible, SetUpgradeIconVisible and SetMaxHealth hard-code these same offsets.
    /// </summary>
    private const int g_PipCount = 10;
    private const int g_PipsPerRow = 5;
    private const int g_UpgradeCount = 3;
    private GameObject m_unitLabel;
    private BobbingComponent m_BobbingComponent;
    /// <summary>
    /// Starts at 1 so the SetMaxHealth call in CreateMesh moves the icons down only when the health
    /// total needs more than one row.
    /// </summary>
    private int m_CurrentHealthPipRows = 1;

    /// <summary>
    /// Pips 0 to 4 form the first row and 5 to 9 the second, each owning vertices 4*pip to 4*pip+3.
    /// </summary>
    protected void SetHealthPipVisible(int pip, HealthPipVisibility vis)
    {
    	Vector2[] uvs = null;
    	switch( vis )
    	{
    		case HealthPipVisibility.Green:
    			uvs = g_greenUVs;
    		break;
    		case HealthPipVisibility.Gray:
    			uvs = g_grayUVs;
    		break;
    		case HealthPipVisibility.BuffedGreen:
    			uvs = g_buffedGreenUVs;
    		break;
    		case HealthPipVisibility.BuffedGray:
    			uvs = g_buffedGrayUVs;
    		break;
    		case HealthPipVisibility.Invisible:
    			uvs = g_invisibleUVs;
    		break;
    		default:
    		break;
    	}//End switch switch health mode.

    	// Mesh.uv returns a copy, so the edited array has to be assigned back for the change to
    	// appear.
    	Vector2[] current = m_meshFilter.mesh.uv;

    	for(int i = 0; i < 4; i++ )
    		current[4*pip +i] = uvs[i];

    	m_meshFilter.mesh.uv = current;
    }//End SetHealthPipVisible().

    void SetMaxHealth( int newMaxHealth )
    {
    	const int kMaxPipsPerRow = 5;
    	// Example: a max health of 4 gives 1 + 0 = 1 row, and 7 gives 1 + 1 = 2 rows.
    	int newRowCount = 1 + (newMaxHealth / kMaxPipsPerRow);
    
    	// Only the sign is used: any growth moves the three icons down by one m_healthPipRowSpace,
    	// and any shrink moves them up by one.
    	int direction = newRowCount - m_CurrentHealthPipRows;
    	m_CurrentHealthPipRows = newRowCount;
    
    	// Returning here stops repeated calls with an unchanged row count from shifting the icons
    	// again.
    	if( direction == 0 )
    		return;
    
    	Vector3[] verts = m_meshFilter.mesh.vertices;
    	// shift the upgrade icons on the second row down a row
    	int iconStart = 10*4; //health mesh has ten pips
    	int iconVert = 0;
    
    	const int kUpgradeShipLabelSpriteCount = 3;
    	// Covers vertices 40 to 51, the four corners of each of the three icon quads.
    	for( int i = 0; i < kUpgradeShipLabelSpriteCount; ++i)
    	{
    		for( int j = 0; j < 4; ++j )
    		{
    			int vertIndex = iconStart + iconVert + j;
    			if( direction > 0 )
    				verts[vertIndex].y -= m_healthPipRowSpace;
    			else
    				verts[vertIndex].y += m_healthPipRowSpace;
    		}//End loop for the vertices that make up a single icon.
    
    		iconVert += 4;
    	}//End loop for icons.
    
    	m_meshFilter.mesh.vertices = verts;
    }//End SetMaxHealth().

    // Update the pips to show our number of health pips
    void UpdateHealth()
    {
     	// Example with health 3, base 4 and max 6: pips 0 to 2 Green, pip 3 Gray, pips 4 and 5
     	// BuffedGray, pips 6 to 9 Invisible; with health 6 and base 4, pips 4 and 5 become
     	// BuffedGreen instead.
     	HealthFacet facet = GetComponent<HealthFacet>();
    	int health = facet.VisibleHealth;
    	int baseHealth = facet.GetHealthBase();
    	int maxHealth = facet.VisibleMaxHealth;
    
    	// Only g_PipCount pips exist, so values above 10 still show ten pips.
    	for( int i = 0; i < g_PipCount; i++ )
    	{
    		HealthPipVisibility vis = HealthPipVisibility.Invisible;
    
    		// This pip is healthy up to the base
    		if( i < health && i < baseHealth )
    		{
    			vis = HealthPipVisibility.Green;
    		}
    		// This pip is healthy and buffed
    		else if( i < health )
    		{
    			vis = HealthPipVisibility.BuffedGreen; 
    		}
    		// This pip is below the base, but unpowered.
    		else if( i < baseHealth )
    		{
    			vis = HealthPipVisibility.Gray;
    		}
    		// This pip is below a buffed count
    		else if( i < maxHealth )
    		{
    			vis = HealthPipVisibility.BuffedGray;
    		}
    
    		SetHealthPipVisible( i, vis );
    	}
    
    	// Here the icon row follows VisibleMaxHealth, whereas CreateMesh places it from
    	// GetHealthTotal.
    	SetMaxHealth( maxHealth );
    }//End UpdateHealth().

    /// <summary>
    /// Slot upgrade (0 to 2) owns vertices 40 + 4*upgrade through 43 + 4*upgrade, directly after
    /// the ten pip quads.
    /// </summary>
    private void SetUpgradeIconVisible(int upgrade, Vector2 [] sourceUvs)
    {
    	const int kUpgradeIconStart = 10;
    	Vector2[] uvs = m_meshFilter.mesh.uv;
    
    	for(int i = 0; i < 4; i++ )
    		uvs[4*kUpgradeIconStart + 4*upgrade + i] = sourceUvs[i];
    
    	m_meshFilter.mesh.uv = uvs;
    }//End SetUpgradeIconVisible().
    
    /// <summary>
    /// Active upgrades fill slots from the left in the order armor, attack, movement, and leftover
    /// slots get invisible UVs; for example, attack plus movement gives slot 0 attack, slot 1
    /// movement, slot 2 invisible.
    /// </summary>
    void UpdateIcons()
    {
    	int upgradeIndex = 0;
    
    	if(m_bArmorUpgraded)
    	{
    		SetUpgradeIconVisible(upgradeIndex, g_ArmorUVs);
    		++upgradeIndex;
    	}//End if we have an armor upgrade then just show that..
    
    	if(m_bAttackUpgraded)
    	{
    		SetUpgradeIconVisible(upgradeIndex, g_AttackUVs);
    		++upgradeIndex;
    	}
    
    	if(m_bMovementUpgraded)
    	{
    		SetUpgradeIconVisible(upgradeIndex, g_MovementUVs);
    		++upgradeIndex;
    	}
    
    	for(; upgradeIndex < 3; ++upgradeIndex)
    		SetUpgradeIconVisible(upgradeIndex, g_invisibleUVs );
    }//...End UpdateIcons().
    #endregion


    #region Physically Modeled Numbers
    private MeshFilter m_meshFilter;

    /// <summary>
    /// Converts the pip sprite's innerUV rectangle, whose v axis runs upward, into a top-left pixel
    /// offset; for example xMin 0.25 on a 2048-wide texture gives x 512, and yMax 0.75 on a
    /// 1024-high texture gives y 256.
    /// </summary>
    private Vector2 PipsAttachedToShipsUL
    {
    	get
    	{
			float atlasSize = (float)AtlasWidth;
			float atlasHeight = (float)AtlasHeight;
    	
    		Rect innerUV = Singleton<UIManager>.Instance.m_pipSprite.innerUV;
    		int Xkerning = Mathf.FloorToInt(innerUV.xMin*atlasSize);
    		int Ykerning = Mathf.FloorToInt((1f-innerUV.yMax)*atlasHeight );
    		return new Vector2(Xkerning, Ykerning);
    	}
    }

    private int AtlasWidth
    {
    	get
    	{
    		return Singleton<UIManager>.Instance.m_pipSprite.atlas.spriteMaterial.mainTexture.width;
    	}
    }

    private int AtlasHeight
    {
    	get
    	{
    		return Singleton<UIManager>.Instance.m_pipSprite.atlas.spriteMaterial.mainTexture.height;
    	}
    }

    /// <summary>
    /// Pip sprite size in atlas pixels; g_AtlasSize is the single divisor SetUVs applies to both
    /// axes.
    /// </summary>
    private const float g_PipWidth = 15;
    private const float g_PipHeight = 16;
    private const float g_AtlasSize = 2048f;

    // Upgrade icon offsets.
    private const float m_upgradeIconScale = 2;
    private const float m_upgradeIconColumnSpace = 2;
    private const float m_upgradeIconRowStart = 1.65f;
    private const float m_upgradeIconColumnStart = 0.2f;

    /// <summary>
    /// ul is a pixel offset inside the pip sprite, because PipsAttachedToShipsUL is added to it.
    /// Corners come back as upper-left, upper-right, lower-left, lower-right to match
    /// vertexAssembly, with y flipped since pixel rows grow downward and v grows upward. Example
    /// with a zero sprite offset: ul (1,8), size 15x16 and atlas 2048 give u from 1/2048 to 16/2048
    /// and v from 2024/2048 to 2040/2048.
    /// </summary>
    protected Vector2[] SetUVs(float atlasSize, Vector2 ul, float pipWidth, float pipHeight)
    {
    	Vector2[] uvs = new Vector2[4];
         
    	ul += PipsAttachedToShipsUL;
    	uvs[0] = new Vector2( ( ul.x ) / atlasSize , ( atlasSize - ( ul.y ) ) / atlasSize );
    	uvs[1] = new Vector2( ( ul.x + pipWidth ) / atlasSize ,( atlasSize - ( ul.y ) ) / atlasSize );
    	uvs[2] = new Vector2( ( ul.x ) / atlasSize , (atlasSize - ( ul.y + pipHeight ) ) / atlasSize );
    	uvs[3] = new Vector2( ( ul.x + pipWidth ) / atlasSize , (atlasSize - ( ul.y + pipHeight ) ) / atlasSize );
    
    	return uvs;
    }
    
    protected void CreateMesh( Mesh mesh )
    {
    	// The static UV tables are filled only on the first call in the process and are then
    	// shared by every label, so they reflect the pip sprite and atlas as they were at that
    	// moment.
    	if(!g_staticsInitialized)
    	{
    		g_greenUVs 		= SetUVs( g_AtlasSize, g_GreenUL, 		g_PipWidth, g_PipHeight );
    		g_grayUVs 		= SetUVs( g_AtlasSize, g_GrayUL, 		g_PipWidth, g_PipHeight );
    		g_buffedGreenUVs= SetUVs( g_AtlasSize, g_BuffedGreenUL, g_PipWidth, g_PipHeight );
    		g_buffedGrayUVs = SetUVs( g_AtlasSize, g_BuffedGrayUL, 	g_PipWidth, g_PipHeight );
    		g_invisibleUVs 	= SetUVs( g_AtlasSize, g_InvisibleUL, 	1,1);
    	
    	    g_ArmourUL 		= g_AttackUL + 	   new Vector2( g_UpgradeWidth, 0 );	
    	    g_AttackUL 		= g_MovementUL + new Vector2( g_UpgradeWidth, 0 ); //Move one icon to the right.
    
    		g_MovementUVs 	= SetUVs( g_AtlasSize, g_MovementUL, 	g_UpgradeWidth, g_UpgradeHeight );
    		g_ArmorUVs 		= SetUVs( g_AtlasSize, g_ArmourUL, 		g_UpgradeWidth, g_UpgradeHeight );
    		g_AttackUVs 	= SetUVs( g_AtlasSize, g_AttackUL, 		g_UpgradeWidth, g_UpgradeHeight );
    
    		g_staticsInitialized = true;
    	}
    
    	// Define the order for triangles
    	int[] triangles = new int[6]{ 0,1,2,2,1,3 };
    
    	// Define the order in which to use UVs
    	Vector3[] vertexAssembly = new Vector3[4]{
    		new Vector3( -0.5f, 0.5f ),
    		new Vector3( 0.5f, 0.5f ),
    		new Vector3( -0.5f, -0.5f ),
    		new Vector3( 0.5f, -0.5f ) };
    
    	// Six triangle corners for every health pip and every upgrade icon
    	int[] m_triangles = new int[g_PipCount * 6 + g_UpgradeCount * 6];
    	// 2 rows of 5 pip quads plus 3 icon quads give 52 vertices, matching the 78 triangle
    	// indices above; each quad uses indices 0,1,2 and 2,1,3 over corners upper-left,
    	// upper-right, lower-left, lower-right.
    	Vector3[] newVertices = new Vector3[ g_PipsPerRow * 4 * 2 + g_UpgradeCount*4*1 ];
    	Vector2[] newUVs = new Vector2[ g_PipsPerRow * 4 * 2 + g_UpgradeCount*4*1];
    
    	int vertCounter = 0;
    	int trisCounter = 0;
    
    	// Each pass writes one quad in both rows, so the second row's entries sit one full row
    	// later: 30 indices and 20 vertices.
    	const int kSecondRowTriangleOffset = g_PipsPerRow*6;
    	const int kSecondRowVertexOffset = g_PipsPerRow*4;
    
    	// Construct health pips
    	for(int j = 0; j < g_PipsPerRow; j++)
    	{
    		// Triangles
    		for(int i =0; i < 6; i++)
    		{
    			// Make the first row of pips
    			m_triangles[trisCounter + i] = triangles[i] + j*4;
    			// Make the second row of pips
    			m_triangles[kSecondRowTriangleOffset + trisCounter + i] = triangles[i] + j*4+kSecondRowVertexOffset;
    		}
    
    		// The pip in column j is centered at x = j, and its second-row copy is centered at y =
    		// -1.2.
    		for(int k =0; k < 4; k++ )
    		{
    			//Make the bottom left pip at 0,0.
    			newVertices[vertCounter + k] = vertexAssembly[k]*m_healthPipScale;
    			newVertices[vertCounter + k].x += m_healthPipColumnSpace*j;
    
    			// Translate this pip into its place
    			newVertices[kSecondRowVertexOffset + vertCounter +k]  = vertexAssembly[k]*m_healthPipScale;
    			newVertices[kSecondRowVertexOffset + vertCounter +k].x += m_healthPipColumnSpace*j;
    			newVertices[kSecondRowVertexOffset + vertCounter +k].y -= m_healthPipRowSpace;
    
    			// Take the atlas off of the first uv to get our crops.
    			newUVs[vertCounter + k] = g_greenUVs[k];
    			// Every pip starts green; UpdateHealth in Start then applies the real states.
    			newUVs[kSecondRowVertexOffset + vertCounter + k] = g_greenUVs[k];
    		}//End building the vertices for each pip.
    
    		trisCounter += 6;
    		vertCounter += 4;
    	}//End construct health pips loop.
    
    	int upgradeTriangleOffset = g_PipCount*6;
    	int upgradeVertexOffset = g_PipCount*4;
    
    	// The counters restart because the icon quads are addressed from the fixed offsets of 60
    	// indices and 40 vertices.
    	trisCounter = 0;
    	vertCounter = 0;
    
    	// Construct upgrade icons
    	for( int j = 0; j < g_UpgradeCount; ++j )
    	{
    		// Triangles
    		for( int i = 0; i < 6; ++i )
    		{
    			m_triangles[upgradeTriangleOffset + trisCounter + i] = triangles[i] + j*4 + upgradeVertexOffset;
    		}
    
    		for(int k = 0; k < 4; k++ )
    		{
    			newVertices[upgradeVertexOffset + vertCounter + k]  =
    				vertexAssembly[k]*m_upgradeIconScale;
    			// Icon j is centered at x = 0.2 + 2j and y = -1.65 with side 2, so icon 1 spans x
    			// 1.2 to 3.2.
    			newVertices[upgradeVertexOffset + vertCounter + k].x +=
    				m_upgradeIconColumnStart + m_upgradeIconColumnSpace*j;
    			newVertices[upgradeVertexOffset + vertCounter + k].y -= m_upgradeIconRowStart;
    
    			// Icons start with the movement UVs until UpdateIcons overwrites them.
    			newUVs[upgradeVertexOffset + vertCounter + k] = g_MovementUVs[k];
    		}
    
    		trisCounter += 6;
    		vertCounter += 4;
    	}//End construct upgrade icons.
    
    	mesh.vertices = newVertices;
    	mesh.uv = newUVs;
    	mesh.triangles = m_triangles;
    	HealthFacet facet = GetComponent<HealthFacet>();
    	// This must come after mesh.vertices is assigned, because SetMaxHealth reads and rewrites
    	// that array.
    	SetMaxHealth( facet.GetHealthTotal() );
    
    	// Recalculated after the final icon move so the bounds include the shifted vertices.
    	mesh.RecalculateBounds();
    	mesh.RecalculateNormals();
    }
    #endregion


    #region Upgrades
    /// <summary>
    /// Pixel offsets inside the pip sprite for each pip style; they are read only on the first
    /// CreateMesh call, when the static tables are built.
    /// </summary>
    private Vector2 g_GreenUL = new Vector2(1,8);
    private Vector2 g_GrayUL = new Vector2(35,8);
    private Vector2 g_BuffedGreenUL = new Vector2(247,8);
    private Vector2 g_BuffedGrayUL = new Vector2(274,8);
    private Vector2 g_InvisibleUL = new Vector2(0,0);
    
    private float g_UpgradeWidth = 55;
    private float g_UpgradeHeight = 55;
    
    /// <summary>
    /// CreateMesh derives the attack icon offset from this one by adding g_UpgradeWidth.
    /// </summary>
    static Vector2 g_MovementUL = new Vector2(134, 0);
    
    // Cache icon upvs after mesh initialization.
    static bool g_staticsInitialized = false;
    static Vector2[] g_greenUVs = new Vector2[4];
    static Vector2[] g_grayUVs = new Vector2[4];
    static Vector2[] g_buffedGreenUVs = new Vector2[4];
    static Vector2[] g_buffedGrayUVs = new Vector2[4];
    static Vector2[] g_invisibleUVs = new Vector2[4];
    static Vector2[] g_ArmorUVs = new Vector2[4];
    static Vector2[] g_MovementUVs = new Vector2[4];
    static Vector2[] g_AttackUVs = new Vector2[4];
    static Vector2 g_ArmourUL = new Vector2();
    static Vector2 g_AttackUL = new Vector2();

    private bool m_bArmorUpgraded = false;
    private bool m_bMovementUpgraded = false;
    private bool m_bAttackUpgraded = false;
    #endregion


    #region Public Interface
    /// <summary>
    /// The label is a new scene-root object on the UI camera's layer, not a child, so it inherits
    /// neither this unit's transform nor its lifetime; the other callbacks manage it explicitly.
    /// Pads get scale 0.1 and phones 0.14.
    /// </summary>
    public override void Awake()
    {
		base.Awake();
	    m_unitLabel = new GameObject("UnitLabel");
	    m_unitLabel.layer = Singleton<UIManager>.Instance.UICamPerspective.gameObject.layer;

		if(PlatformSettingsManager.GetCurrentPlatformSettings().bIsPad == true)
		{
		    m_unitLabel.transform.localScale = new Vector3(m_unitLabelScaleForPads, m_unitLabelScaleForPads);
		}//end if
		else
		{
		    m_unitLabel.transform.localScale = new Vector3(m_unitLabelScaleForPhones, m_unitLabelScaleForPhones);
		}//end else

	    m_meshFilter = m_unitLabel.AddComponent<MeshFilter>();
	    m_meshFilter.mesh = new Mesh();
	    // CreateMesh calls GetComponent<HealthFacet>, so that facet has to be on this object by
	    // the time Awake runs.
	    CreateMesh( m_meshFilter.mesh );

	    MeshRenderer meshRenderer = m_unitLabel.AddComponent<MeshRenderer>();
	    meshRenderer.castShadows = false;
	    meshRenderer.receiveShadows = false;
		meshRenderer.material = Singleton<UIManager>.Instance.m_pipMaterial;
    }


    public void Start()
    {
		// Looked up once; when there is none, GetGUIPosition falls back to transform.position.
		m_BobbingComponent = GetComponent<BobbingComponent>();

		UpdateHealth();
		UpdateIcons();
    }


    private Vector3 GetGUIPosition()
    {
    	// With bobbing, the cosmetic transform moved -0.5 on z is used. The position is projected
    	// through the main camera into viewport coordinates and then back into world space with
    	// the UI camera, so the label sits over the unit on screen.
    	Vector3 vUnitPos = m_BobbingComponent != null ? m_BobbingComponent.getCosmeticTransform().position + new Vector3(0,0,-0.5f) : transform.position;
		return Singleton<UIManager>.Instance.UICamPerspective.ViewportToWorldPoint( Camera.main.WorldToViewportPoint(vUnitPos) );
    }


	public void Update()
    {
        if (m_unitLabel != null)
        {
			m_unitLabel.transform.position = GetGUIPosition();
        }//End if.
    }//End Update().


    public void OnDisable()
    {
        if (m_unitLabel != null)
        {
            // The label follows this component's enabled state only through these two callbacks,
            // because it is not a child.
            m_unitLabel.SetActive(false);
        }//End if.
    }//End OnDisable().


    public void OnEnable()
    {
        if (m_unitLabel != null)
        {
            m_unitLabel.SetActive(true);
        }//End if.
    }//End OnEnable().


    public void OnDestroy()
    {
        if (m_unitLabel != null)
        {
            // Without this, the scene-root label would stay in the scene after this component is
            // destroyed.
            Destroy(m_unitLabel);
        }//End if.
    }//End OnDestroy();


    public void OnUpgrade()
    {
		//Only care about upgrades that are active, i.e. recharged
		m_bArmorUpgraded = m_base.IsStatUpgraded( BaseObject.Category.Health );
		m_bMovementUpgraded = m_base.IsStatUpgraded( BaseObject.Category.Movement );
		m_bAttackUpgraded = m_base.IsStatUpgraded( BaseObject.Category.Damage );

	    UpdateHealth();
	    UpdateIcons();
    }//End OnUpgrade().
    #endregion
}//End LabelComponent2.
