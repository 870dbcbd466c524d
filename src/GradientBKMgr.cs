/*
 * Picks a background gradient offset by reading numbered JSON configs from Resources under
 * GradientData. It steps through each config's start-to-end range and moves on to the next file id
 * when that range is used up. Init reads the saved file id and order number from PlayerPrefs, then
 * advances one step. StepAheadOne advances again, and SaveProgress stores the move to the next
 * file.
 */
using UnityEngine;
using LitJson;

public class GradientBKMgr
{
    private static GradientBKMgr instance = null;
    public static GradientBKMgr GetInstance()
    {
        if (instance == null)
        {
            instance = new GradientBKMgr();
        }
        return instance;
    }

    private static string NEXT_USE_CFG_FILE_ID_KEY = "nextUseCfgFileId";
    private static string NEXT_USE_OFFSET_ORDER_NUM_KEY = "nextUseOffsetOrderNum";
    public int nextUseCfgFileId;
    public int nextUseOffserOrderNum;
    public float nextUseOffset;
    private GradientBKMgr()
    {
        
    }


    private class GradiendCfgItem
    {
        public int type;
        public float validStartOffset;
        public float validEndOffset;
        public float step;
    }


    public void Init(){
        LoadProgress();
        // Stored order -1 (the default, and what SaveProgress writes) becomes 0 here, so a file
        // starts at its validStartOffset.
        StepAheadOne();
    }

    public void StepAheadOne()
    {
        nextUseOffserOrderNum ++;
        ReCalcCfgIdAndOffset();
    }

    private void LoadProgress(){
        nextUseCfgFileId = PlayerPrefs.GetInt(NEXT_USE_CFG_FILE_ID_KEY, 1);
        nextUseOffserOrderNum = PlayerPrefs.GetInt(NEXT_USE_OFFSET_ORDER_NUM_KEY , -1);
    }

    public void SaveProgress(){
        // Moves to the following file with order -1, so the next Init lands on that file's first
        // offset, or wraps to file 1 if it is missing.
        nextUseCfgFileId ++; 
        nextUseOffserOrderNum = -1;

        PlayerPrefs.SetInt(NEXT_USE_CFG_FILE_ID_KEY, nextUseCfgFileId);
        PlayerPrefs.SetInt(NEXT_USE_OFFSET_ORDER_NUM_KEY, nextUseOffserOrderNum);
    }

    private void ReCalcCfgIdAndOffset(){
        while(true){
            GradiendCfgItem cfg = LoadCfgFile(nextUseCfgFileId);
            if(cfg == null){
                // Stops when even file 1 is missing, which would otherwise loop forever;
                // nextUseOffset keeps its previous value.
                if(nextUseCfgFileId == 1){
                    break;
                }
                nextUseOffserOrderNum = 0;
                nextUseCfgFileId = 1;
                continue;
            }
            
            // Example: start 0.2, step 0.1, end 0.5 gives 0.5 at order 3; order 4 gives 0.6, past
            // the end, so the next file is tried from order 0.
            float offset = cfg.validStartOffset + cfg.step * nextUseOffserOrderNum;
            if(offset <= cfg.validEndOffset){
                nextUseOffset = offset;
                break;
            }else{
                nextUseCfgFileId ++;
                nextUseOffserOrderNum = 0; 
            }
        }
        Debug.Log("===== nextUseCfgFileId = " + nextUseCfgFileId + ", nextUseOffset = " + nextUseOffset);
    }

    private GradiendCfgItem LoadCfgFile(int id){
        TextAsset cfg = (TextAsset)Resources.Load("GradientData/" + id);
        if(cfg == null){
            return null;
        }
        JsonData ld = LitJson.JsonMapper.ToObject(cfg.text);
        if(ld == null){
            return null;
        }
        // Keys absent from the JSON leave their fields at 0.
        GradiendCfgItem item = new GradiendCfgItem();
        if(ld.ContainsKey("GradientType")){
            item.type = (int)ld["GradientType"];
        }
        if(ld.ContainsKey("startOffset")){
            item.validStartOffset = float.Parse(ld["startOffset"].ToString());
        }
        if(ld.ContainsKey("endOffset")){
            item.validEndOffset = float.Parse(ld["endOffset"].ToString());
        }
        if(ld.ContainsKey("step")){
            item.step = float.Parse(ld["step"].ToString());
        }
        return item;
    }
}
