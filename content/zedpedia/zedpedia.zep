{
Zedpedia
Zedpedia
-1
zedphoto
0
0
}
{
Collected help files and Zed research. Press F1 to open the Zedpedia.
}
