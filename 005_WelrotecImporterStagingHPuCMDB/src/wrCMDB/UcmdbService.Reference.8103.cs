namespace Welrotec.Importer.Staging.HPuCMDB.wrCMDB {
    
    
}
