for f in model.Files:
    names = f.Document.GetElementsByTagName("SHORT-NAME")
    print("%s defines %s" % (f.FilePath.split("/")[-1], ", ".join(n.InnerText for n in names)))
print("Name=%s Color=%s" % (Name, Color))
logger.Log(1, "logged at level 1")
