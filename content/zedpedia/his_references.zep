{
References
History
1
zedphoto
0
0
}
{
A page of the history files.
}
