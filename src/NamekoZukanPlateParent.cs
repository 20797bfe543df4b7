/*
 * Drives a vertically scrolling list of nameko encyclopedia plates on top of ScrollList. onAwake
 * reads user data, finds scene objects and sets fixed layout values. onUpdate then steps a small
 * state machine. It builds the display list from the scene's nameko data and starts one prefab
 * load and one material load per plate. Once every load is done it instantiates the plates and
 * restores the saved scroll position, and only after that does it hand each frame to the base
 * scroll logic. adjustCell refills the recycled plates from namekoDataList as the list moves,
 * marking and sweeping a small icon-texture cache on every refill.
 */
using UnityEngine;
using System.Collections.Generic;

public class NamekoZukanPlateParent : ScrollList {
    /// <summary>
    /// Steps of onUpdate: LoadingData builds the list and starts loads, Loading polls the loaders,
    /// Update runs the base scroll logic, and None does nothing.
    /// </summary>
    private enum State {
        None,
        LoadingData,
        Loading,
        Update,
    }

    /// <summary>
    /// Icon texture cache with one slot per plate; a slot is emptied when its isUsed flag is still
    /// false at the end of a refill.
    /// </summary>
    private NamekoTexInfo[] texList;
    private NamekoZukanPlateComponent[] plateComponent;
    private SystemScene systemScene;
    private UserData userData;
    /// <summary>
    /// Display entries in list order; plate i shows entry i + StartId, and ArrNo links each entry
    /// back to its slot in the user's NamekoZukanList.
    /// </summary>
    private List<CNamekoZukanDispData> namekoDataList;
    /// <summary>
    /// Makes addNameko build the list and the loaders only once.
    /// </summary>
    private bool isAdded = false;
    private NamekoZukanList namekoListConponent;
    public ZukanMenuRootComponent zukanMenu;
    private ResourceLoader<GameObject>[] plateLoader;
    private ResourceLoader<Material>[] matLoader;
    private State state = State.None;

    /// <summary>
    /// Material path per plate index, read by startLoading; plates from index 5 onward all share
    /// the ListMat06 path.
    /// </summary>
    private string[] matName = new string[] {
        "common/Food/Materials/ListMat01",
        "common/Food/Materials/ListMat02",
        "common/Food/Materials/ListMat03",
        "common/Food/Materials/ListMat04",
        "common/Food/Materials/ListMat05",
        "common/Food/Materials/ListMat06",
        "common/Food/Materials/ListMat06",
        "common/Food/Materials/ListMat06",
        "common/Food/Materials/ListMat06",
        "common/Food/Materials/ListMat06",
        "common/Food/Materials/ListMat06",
    };
    
   
    public List<CNamekoZukanDispData> NamekoDataList{
        get{
            return namekoDataList;
        }
    }

    public NamekoZukanPlateComponent[] PlateComponent {
        get{
            return this.plateComponent;
        }
    }

    /// <summary>
    /// False until setup has created the plates; addNameko resets it to false as well.
    /// </summary>
    public bool IsLoaded{get;set;}

    /// <summary>
    /// Only usable after setup has filled plateComponent, since every plate up to platesNum is
    /// called.
    /// </summary>
    public void SetMaterial(Material mat){
        for(int i=0; i<platesNum; i++){
            plateComponent[i].SetMaterial(mat);
        }
    }

    /// <summary>
    /// Looks up SystemScene, NamekoZukanList(Clone) and ZukanMenuRoot(Clone) by name, so those
    /// objects must already exist when this runs.
    /// </summary>
    protected override void onAwake(){
        IsLoaded = false;

        userData=AppHelper.GetUserData();
        systemScene=GameObject.Find("SystemScene").GetComponent<SystemScene> ();

        GameObject zukanList=GameObject.Find("NamekoZukanList(Clone)");
        namekoListConponent=zukanList.GetComponent<NamekoZukanList>();

        zukanMenu = GameObject.Find("ZukanMenuRoot(Clone)").GetComponent<ZukanMenuRootComponent>();

        this.namekoDataList = new List<CNamekoZukanDispData>();
        
        platesNumMax=10;
        platesDispNum=10;
       
        plateHeight=80.0f;
        // With plateHeight 80, the first plate centre is 336 - 40 = 296 and the lowest is -296,
        // inside a 672-high window from +336 to -336.
        plateTopY = 336.0f - plateHeight/2f;
        plateBottomY=-336.0f+plateHeight/2f;
        frameWindowHeight=672.0f;
		isYoko = false;
        
        base.onAwake ();

        // The first onUpdate after this builds the data and starts the loads.
        this.state = State.LoadingData;
    }
    
    protected override void onStart(){
        base.onStart();
    }
   
    protected override void onUpdate(){
        switch (state){
        case State.LoadingData:
            setupData();
            state = State.Loading;
            break;
        case State.Loading:
            // Stays in Loading until every plate's material loader and prefab loader reports
            // IsDone; a single unfinished loader keeps it waiting another frame.
            bool b = true;
            for(int i=0; i<platesNum; i++){
                if(!matLoader[i].IsDone) b = false;
                if(!plateLoader[i].IsDone) b = false;
            }

            if(!b) break;

            // setup runs before the switch to Update, so base.onUpdate never runs before the
            // plates exist.
            setup();
            state = State.Update;
            break;
        case State.Update:
            base.onUpdate();    
            break;
        default:
            break;
        }
    }

    /// <summary>
    /// Places plate i at i_startPos - i * plateHeight and fills the first itemNum plates with
    /// entries starting at i_startId. For example, with startPos 296 and plateHeight 80, plate 2
    /// sits at 136. Use flags are cleared first and unused cache slots are swept last, so only
    /// textures for ids still on screen survive. Always returns true.
    /// </summary>
    protected override bool adjustCell(int i_startId, float i_startPos, float move){
        this.startPos=i_startPos;
        clearUseFlagIconTexture();

        Vector3 pos=new Vector3(0,0,0);
        
        for(int i=0; i<platesNum; i++){
            // The plate is parented first, so the y written next is in this list's local space.
            plates[i].transform.parent=this.transform;
            pos=plates[i].transform.localPosition;
            pos.y=i_startPos;
            plates[i].transform.localPosition=pos;

            plates[i].transform.Translate(0, -i*plateHeight, 0);                                   
                        
            // Plates past itemNum are still positioned but get no data.
            if(i>=itemNum){
                continue;
            }

            // Guards against the list being shorter than the window, for example after
            // NigasuUpdateNamekoList removed entries without a Restart.
            if(this.namekoDataList.Count > i+i_startId){
                this.plateComponent[i].setPlateName(this.namekoDataList[i+i_startId].name);
                // The New mark comes from the user's saved state, reached through ArrNo rather
                // than the display index.
                this.plateComponent[i].SetIsNew(userData.NamekoZukanList[this.namekoDataList[i+i_startId].ArrNo].State);
                plateComponent[i].setIconLoading(this.namekoDataList[i+i_startId].id);

                // A cache hit with a texture is kept by setting isUsed; a miss leaves the plate
                // showing its loading indicator.
                NamekoTexInfo iti=getPlateIconTexture(this.namekoDataList[i+i_startId].id);
                if(iti != null){
                    if(iti.tex!=null){
                        iti.isUsed=true;
                    }
                }else{

                    plateComponent[i].setIconLoading(this.namekoDataList[i+i_startId].id);
                    plateComponent[i].setLoadingActive(true);

                }
            }

        }

        clearUnusePlateIconTexture();
        
        return true;
    }
    
    /// <summary>
    /// i is a plate index; adding StartId reaches the list entry, and Open is written through ArrNo
    /// into user data.
    /// </summary>
    public void SetOpen(int i){
        userData.NamekoZukanList[namekoDataList[i + StartId].ArrNo].State = NamekoZukanData.OpenState.Open;
    }

    /// <summary>
    /// Inactive plates are skipped; the scroll bar fades only when isDispScrollBar is set.
    /// </summary>
    public void FadeOut(){
        for(int i=0;i<platesNum;i++){
            if (!plateComponent[i].gameObject.active)continue;

            plateComponent[i].FadeOut();
            if (isDispScrollBar){
                scrollBarMoverComponent.FadeOut();
                scrollBarBgComponent.FadeOut();
            }
        }
    }
    
    /// <summary>
    /// Unlike FadeOut, this fades the scroll bar in without checking isDispScrollBar.
    /// </summary>
    public void FadeIn(){
        for(int i=0;i<platesNum;i++){
            if (!plateComponent[i].gameObject.active)continue;
            
            plateComponent[i].FadeIn();
            scrollBarMoverComponent.FadeIn();
            scrollBarBgComponent.FadeIn();
        }
    }

    /// <summary>
    /// Copies the name, id and source index of each nameko. It stops at the first index with no
    /// data or at UserData.NamekoKindMax. It then sizes every per-plate array to platesNumMax and
    /// starts the asset loads, creating the loaders before startLoading so onUpdate can poll them.
    /// </summary>
    private void addNameko(){
        if (isAdded)return;

        NamekoDataList namekosData=systemScene.NamekoDataListProp;

        for (int i=0;i<UserData.NamekoKindMax;i++){
            CNamekoZukanDispData floor = new CNamekoZukanDispData();
            NamekoData namekodata=namekosData.getData(i);
            if(namekodata==null) break;

            floor.name=namekodata.Name;
            floor.id=namekodata.Id;
            floor.ArrNo=i;
            
            namekoDataList.Add(floor);
        }

        platesNum = platesNumMax;

        plates=new GameObject[platesNum];
        plateComponent=new NamekoZukanPlateComponent[platesNum];

        // Each cache slot starts as an empty entry, so the id comparison in getPlateIconTexture
        // has an object to read.
        texList=new NamekoTexInfo[platesNum]; 
        for(int i=0; i<platesNum; i++){
            texList[i]=new NamekoTexInfo();
        }

        plateLoader = new ResourceLoader<GameObject>[platesNum];
        matLoader = new ResourceLoader<Material>[platesNum];
        for(int i=0; i<platesNum; i++){
            plateLoader[i] = new ResourceLoader<GameObject>();
            matLoader[i] = new ResourceLoader<Material>();
        }
        state = State.Loading;
        startLoading();

        isAdded = true;

        IsLoaded = false;
    }
    
    /// <summary>
    /// Each plate loads its own copy of the plate prefab and the material at its index in matName.
    /// </summary>
    private void startLoading(){
        for(int i=0; i<platesNum; i++){
            plateLoader[i].StartLoading(this, "common/Prefabs/NamekoZukanListPlate");
            matLoader[i].StartLoading(this, matName[i]);
        }
    }

    /// <summary>
    /// Refills the plates with the current scroll values so New marks redraw.
    /// </summary>
    public void UpdateKoushinMark(){
        adjustCell(StartId, StartPos, movePos);
    }

    /// <summary>
    /// Resets itemNum to the current list length and the scroll fields to the top. initThis then
    /// replaces startId, startPos and movePos with the saved ScrollParam values. Plates below
    /// itemNum are shown and the rest hidden; with 7 entries, plates 0 to 6 stay active and 7 to 9
    /// are hidden.
    /// </summary>
    public void Restart(){

        this.itemNum=this.namekoDataList.Count;
        this.platesNum=this.platesNumMax;
        this.startId=0;
        this.topY=0.0f;
        this.speed=0.0f;
        this.startPos=plateTopY;
        
        initThis();

        for(int i=0;i<platesNum;i++){
            if(i>=itemNum){
                if((plateComponent[i].gameObject.active)){
                    plateComponent[i].gameObject.SetActive(false);
                }
            }else{
                if((plateComponent[i].gameObject.active)==false){
                    plateComponent[i].gameObject.SetActive(true);
                }
            }
        }    
    }

    /// <summary>
    /// Indices at or past the end are ignored; itemNum is only refreshed later, by Restart.
    /// </summary>
    public void NigasuUpdateNamekoList(int n){
        if (n >= namekoDataList.Count)return;
        this.namekoDataList.RemoveAt(n);
    }

    private void setupData(){
        addNameko();
        this.itemNum=namekoDataList.Count;
    }

    private void setup(){
        this.scrollBar = GameObject.Find("BarMover");
        this.scrollBarBg = GameObject.Find("BarBG");
        this.scrollBarMoverComponent = scrollBar.GetComponent<ScrollBarMoverComponent>();
        this.scrollBarBgComponent = scrollBarBg.GetComponent<ScrollBarBgComponent>();

        this.scrollBarMoverComponent.ScrollBarRange = 646.0f;

        for(int i=0; i<platesNum; i++){
            this.plates[i]=GameObject.Instantiate(plateLoader[i].Resource) as GameObject;
            this.plateComponent[i]=this.plates[i].GetComponent<NamekoZukanPlateComponent>();
            // PlateNo is the window index that SetOpen and getNamekoData expect as their argument.
            plateComponent[i].PlateNo = i;
        }

        for(int i=0;i<platesNum;i++){
            if(i>=itemNum){
                if((plateComponent[i].gameObject.active)){
                    plateComponent[i].gameObject.SetActive(false);
                }
            }else{
                if((plateComponent[i].gameObject.active)==false){
                    plateComponent[i].gameObject.SetActive(true);
                }
            }
        }    

        initThis();
        // The list's callback is registered only after the plates exist.
        namekoListConponent.setCallback();

        IsLoaded = true;
    }

    /// <summary>
    /// Null prefab loaders are skipped, but every plateComponent entry must exist.
    /// </summary>
    public void DestroySafety(){
        for(int i=0; i<platesNum;i++){
            if (plateLoader[i] == null) continue;
            plateLoader[i].UnLoadAsset();
        }
        
        for(int n=0; n<platesNum;n++){
            plateComponent[n].destroySafety();
        }
    }
    
    /// <summary>
    /// plateNumber is a window index; StartId is added to reach the displayed entry.
    /// </summary>
    public NamekoData getNamekoData(int plateNumber){
        NamekoData data =systemScene.NamekoDataListProp.getData(namekoDataList[plateNumber + StartId].id);
        
        return data;
    }

    public void Sort(NamekoZukanList.EnumSortType st, bool isShoujun){
    }
    
    /// <summary>
    /// Shows the list from its first entry at the top position with no movement.
    /// </summary>
    public void adjustCellDefault(){
        adjustCell(0, plateTopY, 0);
    }

    /// <summary>
    /// Creates the saved scroll parameter on first use, so a fresh user starts from its defaults.
    /// </summary>
    private void initThis(){
        if (userData.ScrollParam.namekoZukanScrollParam == null) { userData.ScrollParam.namekoZukanScrollParam = new CScrollParam.CNamekoZukanScrollParam(); }
        this.startId = userData.ScrollParam.namekoZukanScrollParam.StartId;
        this.startPos = userData.ScrollParam.namekoZukanScrollParam.StartPos;
        this.movePos = userData.ScrollParam.namekoZukanScrollParam.Move;
        
        // With fewer items than displayed plates, for example 6 against 10, the saved position is
        // dropped and the list is pinned to the top.
        if(itemNum<platesDispNum){
            startPos=this.plateTopY;
        }

        init();
    }

    /// <summary>
    /// Linear search over the slots; returns the first slot whose id compares equal, or null when
    /// there is no match or no cache.
    /// </summary>
    private NamekoTexInfo getPlateIconTexture(string id){
        if(texList==null){ return null; }

        for(int i=0;i < platesNum;i++){
            if(texList[i]==null){ continue; }
            if(texList[i].id.CompareTo(id)==0){ return texList[i]; }
        }
        return null;
    }

    /// <summary>
    /// Empties every slot that no plate claimed during the current refill.
    /// </summary>
    private void clearUnusePlateIconTexture(){
        if(texList==null){ return; }

        for(int i=0;i < platesNum;i++){
            if(texList[i]==null){ continue; }
            
            if(texList[i].isUsed==false){
                texList[i].id = string.Empty;
                texList[i].isUsed = false;
                texList[i].tex = null;
            }
        }
    }

    private void clearUseFlagIconTexture(){
        if(texList==null){ return; }

        for(int i=0;i < platesNum;i++){
            if(texList[i]==null) continue;

            texList[i].isUsed=false;
        }
    }

    /// <summary>
    /// Stores the texture in the first slot not in use and marks it used. Returns false when the
    /// cache is not built or all platesNum slots are in use.
    /// </summary>
    public bool addTexList(Texture tex, string id){
        if(texList==null){ return false; }

        for(int i=0; i<platesNum;i++){
            if(texList[i]==null) continue;
            
            if(texList[i].isUsed==false){
                texList[i].tex=tex;
                texList[i].id=id;
                texList[i].isUsed=true;
                return true;
            }
        }
        
        return false;
    }

    /// <summary>
    /// Only active plates are changed; the same applies in SetCollidorActive.
    /// </summary>
    public void SetVisible(bool b){
        for(int n=0; n<platesNum;n++){
            if(!plateComponent[n].gameObject.active) continue;
            plateComponent[n].SetVisible(b);
        }
    }
    
    public void SetCollidorActive(bool b){
        for(int n=0; n<platesNum;n++){
            if(!plateComponent[n].gameObject.active) continue;
            plateComponent[n].SetCollidorActive(b);
        }
    }
}

/// <summary>
/// One display row: the nameko name, its id and its index in the user's NamekoZukanList, with -1
/// meaning unset.
/// </summary>
public class CNamekoZukanDispData{
    public string name = string.Empty;    //名前
    public string id = string.Empty;      //Id
    public int ArrNo = -1;            //添え字Number userdataのNamekoZukanListの添え字

    public CNamekoZukanDispData(){
    }
}

/// <summary>
/// Holds a texture, its id and an in-use flag.
/// </summary>
public class NamekoZukanTexInfo{
    public Texture tex;
    public bool isUsed;
    public string id=string.Empty;
    
    public NamekoZukanTexInfo(){
    }
}
