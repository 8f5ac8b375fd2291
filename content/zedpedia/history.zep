{
History
History
-1
zedphoto
0
0
}
{
The history files.
}
